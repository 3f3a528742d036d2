/*
 * Four unsigned 32-bit fields, 128 bits in all, visible only in this assembly.
 */
namespace ACCESS.Serialization
{
    internal struct ABCDStruct
    {
        public uint A;
        public uint B;
        public uint C;
        public uint D;
    }
}
