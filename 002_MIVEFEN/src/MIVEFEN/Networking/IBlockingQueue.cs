namespace MIVEFEN.Networking
{
    /// <summary>
    /// Producer side of a BlockingQueue: callers on any thread hand messages to its consumer.
    /// </summary>
    public interface IBlockingQueue<T>
    {
        void Enqueue(T message);
    }
}
