/*
 * Reads an archive index in which a metadata file next to the first path lists objects in fixed
 * 86-byte records. Each record becomes a ResultsMeasurementObject. Objects with contents are
 * loaded through ArchiveReaderMOBJ under per-object sub-paths, and empty ones become bare objects.
 * One progress element is registered per object.
 */
using System;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using static Telbetor.Common.Progress;
using Telbetor.Memory.Tree.ResultsXmlModel;

namespace Telbetor.Memory.Fullwypas.MPI530
{
	internal class ArchiveReaderMUSR
	{
		public static ResultsMeasurementObject[] GetResultsMeasurementObjectsXmlModel(
				string[] paths, IFile file, ProgressCallback progressUpdater )
		{
			byte[] fileContent = null;
			// Only paths[0] names the metadata file; every path is used later to build the
			// sub-paths.
			string fileName = paths[0] + ".metadata";
			try
			{
				fileContent = file.ReadAllBytes( fileName );
			}
			catch( System.Exception e )
			{
				// Any read failure returns null rather than an empty array.
				return null;
			}

			ResultsMeasurementObject[] result = null;

			System.IO.MemoryStream memory = new System.IO.MemoryStream( fileContent );
			System.IO.BinaryReader reader = new System.IO.BinaryReader( memory, new System.Text.ASCIIEncoding() );
			// The first 16 bytes are skipped before the object count.
			reader.ReadBytes( 16 );

			UInt16 objCount = reader.ReadUInt16();
			// A zero count leaves result null.
			if( objCount > 0 )
			{
				Progress progress = new Progress( progressUpdater );
				ProgressElement[] progressElements = new ProgressElement[objCount];

				for( int index = 0; index < objCount; index++ )
				{
					progressElements[index] = new ProgressElement( 0, 99 );
					progress.AddProgressElement( progressElements[index] );
				}

				result = new ResultsMeasurementObject[objCount];
				for( int index = 0; index < objCount; index++ )
				{
					// Each record is 16 bytes of number, then three UInt16 counts, then 64 bytes
					// of description, 86 bytes in all.
					result[index] = GetResultsMeasurementObjectXmlModel(
						reader.ReadBytes( 86 ),
						paths,
						file,
						progressElements[index].Update );
				}
			}

			reader.Close();

			return result;
		}

		protected static ResultsMeasurementObject GetResultsMeasurementObjectXmlModel(
				byte[] data, string[] paths, IFile file, ProgressCallback progressUpdater )
		{
			System.IO.MemoryStream memory = new System.IO.MemoryStream( data );
			System.IO.BinaryReader reader = new System.IO.BinaryReader( memory, new System.Text.ASCIIEncoding() );

			string number				= SOSStringConverter.ToString( reader.ReadBytes( 16 ) );
			UInt16 measurementsCount	= reader.ReadUInt16();
			UInt16 socketsCount			= reader.ReadUInt16();
			UInt16 buildingsCount		= reader.ReadUInt16();
			string description			= SOSStringConverter.ToString( reader.ReadBytes( 64 ) );

			reader.Close();
		
			string[] path = new string[paths.Length];
			for (int i = 0; i < paths.Length; i++) 
			{
				// Each base path gets the object number and a separator appended. For example,
				// "A/" with number "7" and separator "/" becomes "A/7/".
				path[i] = paths[i] + number + file.DirectoryPathSeparator;
			}

			ResultsMeasurementObject result = null;
			// The object is read from its sub-paths only when one of the three counts is nonzero,
			// and buildingsCount sets the range of its progress element.
			if( measurementsCount > 0 || socketsCount > 0 || buildingsCount > 0 )
			{
				ProgressElement progressElement = new ProgressElement( 0, buildingsCount, progressUpdater );

				result =
					ArchiveReaderMOBJ.GetResultsMeasurementObjectXmlModel(
					path,					
					file,
					progressElement.Update );
			}
			else
			{
				result = new ResultsMeasurementObject();
			}

			// A null from the sub-reader is passed on with no description or paths set.
			if( result != null )
			{
				result.Description	= description;
				result.Paths		= path;
			}

			return result;
		}
	}
}
