namespace Telbetor.Common
{
    /// <summary>
    /// Common type of the data storers a device factory hands out (what writes data back into a meter's memory).
    /// The caller casts it to the storer interface of the memory type it asked for.
    /// </summary>
    internal interface IDataStorer
    {
    }
}
