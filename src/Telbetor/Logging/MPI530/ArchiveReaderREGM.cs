using System.IO;
using System.Text;
using Telbetor;
using static Telbetor.Common.Progress;
using Telbetor.Common.FileSystem;
using Telbetor.Memory;
using Telbetor.Memory.Fullwypas.MPI530;
using Telbetor.Memory.BankCell;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging.MPI530 {
	internal class ArchiveReaderREGM {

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
			br.ReadUInt16();
			string description = SOSStringConverter.ToString(br.ReadBytes(32));

			br.Close();
			
			string[] fullPaths = new string[paths.Length];
			
			for (int i = 0; i < paths.Length; i++) {
				fullPaths[i] = paths[i] + datetimeString;
			}

			ResultsRegistration resultsRegistration = null;

			
			resultsRegistration = ArchiveReaderMEAS.GetResultsRegistrationXmlModel(fullPaths, file, progressUpdater, registrationNumber, recordFrom, recordTo);

			if(resultsRegistration != null) {
				resultsRegistration.Paths = fullPaths;
				resultsRegistration.Description = description;
			}

			return resultsRegistration;
		}

	}

}
