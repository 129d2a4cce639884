/*
 * Defines a contract that exposes an object callers can lock on to serialize access.
 */
namespace Utils.MVVM
{
    //[线程安全]标记 
    public interface IThreadSafe
    {
        object ObjectForLock { get; }
    }
}
