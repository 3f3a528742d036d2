/*
 * Sex values with Unknown as zero, the default; Female 1, Male 2.
 */
namespace ApiCore.Base
{
    public enum Sex
    {
        Male = 2,
        Female = 1,
        Unknown = 0
    }
}
