namespace Telbetor.Common.Fullwypas.ArchiveSystem
{
    /// <summary>
    /// Kind of a meter's archive file, as its header gives it (0: no kind, e.g. a header left blank).
    /// </summary>
    public enum ArchiveType : byte
    {
        ArchiveMEMD = 1,
        ArchiveMOBJ = 2,
        ArchiveMPOI = 3,
        MUSR = 4,
        Metadata = 5,
        ArchiveREGM = 6,
        ArchiveREGS = 7
    }
}
