/*
 * Maps a pair index to its display label; both tables are rebuilt on each call, and an index
 * outside a table throws.
 */
namespace Telbetor.Memory.Fullwypas.MIC10k1
{
  static class PairNames
  {
    public static string WiresName(int index)
    {
      string[] names = new string[] {"N-PE", "L1-PE", "L1-N", "L2-N", "L3-N", "L1-L2", "L1-L3", "L2-L3", "L2-PE", "L3-PE"};
      return names[index];
    }

    public static string CableName(int index)
    {
      string[] names = new string[] { "L1-G", "L2-G", "L3-G", "N-G", "PE-G" };
      return names[index];
    }
  }
}
