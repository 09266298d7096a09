using System.IO;
using System.Text;
using Telbetor;
using Telbetor.Common;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using static Telbetor.Common.Progress;
using Telbetor.Common.FileSystem;
using Telbetor.Memory;
using Telbetor.Memory.Fullwypas.MPI530;
using Telbetor.Memory.BankCell;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging.MPI530 {
	/// <summary>
	/// Turns the list archive of registrations into registration models, opening each
	/// registration's MEAS files through ArchiveReaderMEAS.
	/// </summary>
	internal class ArchiveReaderREGM {

		protected const int DataSizeHeader = 16;
		/// <summary>
		/// An entry is a 16-byte name, 4 ASCII chars, a u16 and a 32-byte description: 16 + 4 + 2 +
		/// 32 = 54.
		/// </summary>
		protected const int DataSizeRegistration = 54;

		/// <summary>
		/// Reads the list of registrations from the archive ".regm" in the first partition (paths[0]),
		/// where the tree archives (".metadata") and the bagel (".bagel") also stand:
		/// a 16-byte archive header of type <see cref="ArchiveType.ArchiveREGM"/>, a u16 count, then count entries of 54 bytes
		/// (SOS16 name of the registration's MEAS file, 4 separator chars, u16 firmware version, SOS32 description).
		/// The MEAS file of a registration has that name at the root of the partitions; its header gives the records count.
		/// </summary>
		/// <param name="paths">Paths of the partitions, each ending with a separator.</param>
		/// <param name="file">Files of the meter's memory.</param>
		/// <param name="progressUpdater">Progress of the reading.</param>
		/// <returns>The registrations, headers only; null when there is no list.</returns>
		public static ResultsLoggerMemory GetLoggerMemoryXmlModel(
			string[] paths,
			IFile file,
			ProgressCallback progressUpdater) {

			byte[][] entries = GetListEntries(paths[0] + ".regm", ArchiveType.ArchiveREGM, DataSizeRegistration, file);
			if (entries == null) {
				return null;
			}

			ResultsLoggerMemory resultsLoggerMemory = new ResultsLoggerMemory();
			ProgressElement progressRegistrations = new ProgressElement(0, entries.Length, progressUpdater);
			for (int registrationNumber = 0; registrationNumber < entries.Length; registrationNumber++) {
				// recordFrom and recordTo of 0 read only the header of each registration. Progress
				// here counts registrations, and no callback is passed to the file reads.
				resultsLoggerMemory.AddResultsRegistration(GetResultsRegistrationXmlModel(
					entries[registrationNumber], paths, file, null, registrationNumber, 0, 0));
				progressRegistrations.Update(registrationNumber + 1);
			}

			return resultsLoggerMemory;
		}

		/// <summary>
		/// Reads the entries of a list archive (the registrations' ".regm", the snapshots' ".regs"):
		/// a 16-byte archive header, a u16 count, then count entries of the given size.
		/// </summary>
		/// <param name="filePath">Path of the archive.</param>
		/// <param name="archiveType">Type the archive's header must give.</param>
		/// <param name="entrySize">Size of an entry in bytes.</param>
		/// <param name="file">Files of the meter's memory.</param>
		/// <returns>The entries; null when the archive cannot be read or is of another type.</returns>
		internal static byte[][] GetListEntries(string filePath, ArchiveType archiveType, int entrySize, IFile file) {

			byte[] data = null;
			try {
				data = file.ReadAllBytes(filePath);
			}
			catch (System.Exception) {
				return null;
			}

			byte[][] entries = null;

			MemoryStream ms = new MemoryStream(data);
			BinaryReader br = new BinaryReader(ms, Encoding.ASCII);
			ArchiveHeader header = new ArchiveHeader(br.ReadBytes(DataSizeHeader));

			// A header of another type gives null, the same as an unreadable file. The u16 count
			// allows up to 65535 entries.
			if (header.Type == archiveType) {
				entries = new byte[br.ReadUInt16()][];
				for (int i = 0; i < entries.Length; i++) {
					// When the file ends early, ReadBytes returns a shorter or empty array instead
					// of throwing, so later entries can be short.
					entries[i] = br.ReadBytes(entrySize);
				}
			}

			br.Close();

			return entries;
		}

		protected static ResultsRegistration GetResultsRegistrationStub(
			byte[] data,
			string[] paths,
			IFile file,
			int registrationNumber) {

			MemoryStream ms = new MemoryStream(data);
			BinaryReader br = new BinaryReader(ms, Encoding.ASCII);

			string datetimeString = SOSStringConverter.ToString(br.ReadBytes(16));
			char[] separatorString = br.ReadChars(4);
            ushort registrationFirmwareVersion = br.ReadUInt16();
			string description = SOSStringConverter.ToString(br.ReadBytes(32));

			br.Close();
			
			string[] fullPaths = new string[paths.Length];
			
			for (int i = 0; i < paths.Length; i++) {
				fullPaths[i] = paths[i] + datetimeString;
			}

			ResultsRegistration resultsRegistration = null;

			resultsRegistration = new ResultsRegistration( registrationNumber, registrationFirmwareVersion );

			if(resultsRegistration != null) {
				resultsRegistration.Paths = fullPaths;
				resultsRegistration.Description = description;
			}

			return resultsRegistration;
		}

		protected static ResultsRegistration GetResultsRegistrationXmlModel(
			byte[] data,
			string[] paths,
			IFile file,
            ProgressCallback progressUpdater,
			int registrationNumber,
			int recordFrom,
			int recordTo) {

			MemoryStream ms = new MemoryStream(data);
			BinaryReader br = new BinaryReader(ms, Encoding.ASCII);

			string datetimeString = SOSStringConverter.ToString(br.ReadBytes(16));
			char[] separatorString = br.ReadChars(4);
			// The firmware version is skipped here; only GetResultsRegistrationStub keeps it.
			br.ReadUInt16();
			string description = SOSStringConverter.ToString(br.ReadBytes(32));

			br.Close();
			
			string[] fullPaths = new string[paths.Length];
			
			for (int i = 0; i < paths.Length; i++) {
				// Each partition path is joined with the registration's file name.
				// ArchiveReaderMEAS merges these files from the last path to the first.
				fullPaths[i] = paths[i] + datetimeString;
			}

			ResultsRegistration resultsRegistration = null;

			
			resultsRegistration = ArchiveReaderMEAS.GetResultsRegistrationXmlModel(fullPaths, file, progressUpdater, registrationNumber, recordFrom, recordTo);

			// Paths and Description are set after the MEAS read, and only when that read did not
			// return null.
			if(resultsRegistration != null) {
				resultsRegistration.Paths = fullPaths;
				resultsRegistration.Description = description;
			}

			return resultsRegistration;
		}

	}

}
