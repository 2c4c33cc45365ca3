/*
 * Bos is explicitly -1, so Short takes 0 and the later members count upward to DWord64 at 5.
 */
namespace BRIRAVAN
{
    public enum DataType
    {
        Bos = -1,
        Short,
        Word,
        Long,
        DWord,
        Long64,
        DWord64,
    }
}
