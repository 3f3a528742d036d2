/*
 * Contract for anything that exposes a read-only UIN value.
 */
namespace ACCESS.Serialization
{
    public interface IUIN {
        UIN Value {
            get;
        }
    }
}
