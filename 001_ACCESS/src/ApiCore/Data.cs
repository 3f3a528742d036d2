namespace ApiCore
{
    /// <summary>
    /// Holds a value that a coroutine fills in, since a coroutine cannot return it.
    /// </summary>
    public class Data<T>
    {
        public T value;
    }
}
