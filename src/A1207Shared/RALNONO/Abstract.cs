/*
 * Contracts for byte-serializable commands and single-character prefix and suffix markers.
 */
namespace A1207Shared.RALNONO
{
    public interface IBTCommand
    {
        byte[] GetBytes();
    }

    public interface IPrefix
    {
        char Prefix { get; }
    }

    public interface ISuffix
    {
        char Suffix { get; }
    }
}
