/*
 * Reads the client descriptions of an MPI530 archive from its binary metadata file into a
 * ResultsTreeMemory. GetResultsTreeMemoryXmlModel loads the whole file and skips its header. It
 * then cuts exactly ten fixed 256-byte records, and GetResultsClientStub parses each one into a
 * ResultsClient. Progress is reported through two elements registered on a Progress that wraps the
 * caller's callback.
 */
using System;
using System.IO;
using System.Text;
using Telbetor.Common;
using Telbetor.Memory.Fullwypas.MPI530;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Tree.ResultsXmlModel;
using static Telbetor.Common.Progress;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    internal class ArchiveReaderMEMD
    {
         #region Model wyników z pliku binarnego

        public static ResultsTreeMemory GetResultsTreeMemoryXmlModel(string[] paths,
            IFile file,
            ProgressCallback progressUpdater)
        {
            Progress progress = new Progress(progressUpdater);
            ProgressElement clientDescriptionTableElement = new ProgressElement(0, 99);
            ProgressElement clientDescriptionInfoElement = new ProgressElement(0, 99);

            progress.AddProgressElement(clientDescriptionTableElement);
            progress.AddProgressElement(clientDescriptionInfoElement);

            #region Wczytanie pliku binarnego

            byte[] clientDescriptionTable = null;
            // Only paths[0] is used, with ".metadata" appended; for example, "data" becomes
            // "data.metadata".
            string clientDescriptionTableFilePath = paths[0] + ".metadata";
            try
            {
                clientDescriptionTable = file.ReadAllBytes(clientDescriptionTableFilePath,
                    new ProgressCallback(clientDescriptionTableElement.Update));
            }
            catch (Exception)
            {
                // Any read failure makes the whole method return null instead of a partial model.
                return null;
            }

            #endregion

            #region Przetwarzanie "metadanych"

            ResultsTreeMemory model = new ResultsTreeMemory();
            MemoryStream clientDescriptionStream = new MemoryStream(clientDescriptionTable);
            BinaryReader clientDescriptionReader = new BinaryReader(clientDescriptionStream, Encoding.ASCII);

            // Skips the 16-byte header; the next byte is the object count.
            clientDescriptionReader.ReadBytes(16);

            byte objectsCount = clientDescriptionReader.ReadByte();

            // The count only sets the range of this progress element; it does not limit how many
            // records are read.
            ProgressElement step1Element = new ProgressElement(0, objectsCount);

            #region Opisy obiektów

            // Exactly ten records are read, so the file needs at least 16 + 1 + 10 × 256 = 2577
            // bytes. The loop index, 0 to 9, becomes the client number.
            for (int i = 0; i < 10; i++) // Czyta wszystkie 10 kilentów, taki mają binarny format
            {
                model.AddResultsClient(GetResultsClientStub(clientDescriptionReader.ReadBytes(256), i));
                step1Element.Update(i);
                clientDescriptionInfoElement.Update(step1Element.CurrentProgress);
            }

            #endregion

            clientDescriptionReader.Close();

            #endregion

            return model;
        }
		#endregion

		#region Change unit functions

		/// <summary>
		/// Parses one 256-byte record. Bytes 0–15 are reserved, and bytes 16–17 and 18–19 hold the
		/// two counts as little-endian UInt16. Bytes 20–83 hold the string passed to the
		/// ResultsClient constructor, then City at 84–115, ZipCode at 116–127, Address at 128–191
		/// and Description at 192–255. The field sizes add up to exactly 256.
		/// </summary>
		protected static ResultsClient GetResultsClientStub(byte[] data, int clientNumber)
		{
            ResultsClient client = null;

			MemoryStream stream = new MemoryStream(data);
			BinaryReader reader = new BinaryReader(stream, Encoding.ASCII);

            //Zarezerwowane dla XP PrMem
            string reserved = SOSStringConverter.ToString(reader.ReadBytes(16));

			// Reading the reserved field first moves the reader to offset 16, where the two counts
			// start.
			ushort objectsCount = reader.ReadUInt16();
			ushort pointsCount = reader.ReadUInt16();

            client = new ResultsClient(SOSStringConverter.ToString(reader.ReadBytes(64)));
            client.Number = clientNumber;
            client.ObjectsCount = objectsCount;
            client.PointsCount = pointsCount ;
            client.City = SOSStringConverter.ToString(reader.ReadBytes(32));
            client.ZipCode = SOSStringConverter.ToString(reader.ReadBytes(12));
            client.Address = SOSStringConverter.ToString(reader.ReadBytes(64));
            client.Description = SOSStringConverter.ToString(reader.ReadBytes(64));

			reader.Close();
            return client;
		}
		#endregion
    }
}
