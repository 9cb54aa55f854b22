/*
 * Hand side; Left 0 and Right 1 index two-slot arrays.
 */
namespace VelbeDor.Models
{
    public enum HandType
    {
        Left,
        Right
    }
}
