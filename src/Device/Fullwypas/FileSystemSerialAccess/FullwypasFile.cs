/*
 * Exposes a file-system style interface over a serial-access command object. Reads, writes,
 * creation, deletion and existence checks go to the SerialAccessCommand given to the constructor,
 * with paths passed through unchanged.
 */
using System;
using Telbetor.Common.FileSystem;
using static Telbetor.Common.Progress;

namespace Telbetor.Device.Fullwypas.FileSystemSerialAccess
{
	internal class FullwypasFile : IFile
	{
		protected SerialAccessCommand m_Command;
		
		public FullwypasFile( SerialAccessCommand command )
		{
			m_Command = command;
		}

		public byte[] ReadAllBytes( string path )
		{
			// Offset 0 with length 0 is the pair this class passes for each whole-file read.
			return m_Command.ReadBytes( path, 0, 0 );
		}

		public byte[] ReadAllBytes( string path, ProgressCallback progressUpdater )
		{
			byte[] bytesRetrieved = m_Command.ReadBytes( path, 0, 0 );
			// Progress jumps straight to 100 once the read has returned, with no intermediate
			// values.
			progressUpdater( 100 );
			return bytesRetrieved;
		}

		public byte[] ReadBytes( string path, uint Seek, uint BytesToRead )
		{
			return m_Command.ReadBytes( path, Seek, BytesToRead );
		}

		public bool Create( string path, Permission filePermission )
		{
			// Creation is a PutFile call with null data.
			return m_Command.PutFile( path, null );
		}

		public bool Delete( string path )
		{
			return m_Command.Delete( path );
		}

		public bool Exists( string path )
		{
			// Existence is probed by reading one byte from offset 0, and a null reply counts as
			// absent.
			return ( null != m_Command.ReadBytes( path, 0, 1 ) );
		}

		public Permission GetPermission( string path )
		{
			throw new Exception( "The method or operation is not implemented." );
		}

		public void SetPermission( string path, Permission filePermission )
		{
			throw new Exception( "The method or operation is not implemented." );
		}

		public bool WriteAllBytes( string path, byte[] data )
		{
            return m_Command.PutFile( path, data );
		}

		public string DirectoryPathSeparator
		{
			get { return ( "/" ); }
		}
	}
}
