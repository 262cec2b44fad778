/*
 * A lock-guarded producer-consumer queue. Enqueue stores each item under _lock and signals an
 * AutoResetEvent, while the Dequeue variants retry under the same lock and wait on that event or
 * on a shutdown handle. Null is the empty result, which the class constraint on T makes possible.
 * Close marks the queue disposed, and after that Enqueue and every Dequeue variant throw.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace MIVEFEN.Networking
{
    internal sealed class BlockingQueue<T> : IDisposable, IBlockingQueue<T> where T : class
    {
        private readonly object _lock = new object();

        private Queue<T> _queue = new Queue<T>();

        /// <summary>
        /// Auto-reset: each Set wakes at most one waiting consumer, which then checks the queue
        /// again.
        /// </summary>
        private readonly AutoResetEvent _waitHandle = new AutoResetEvent(false);

        /// <summary>
        /// Can be replaced through SetShutdownWaitHandle; signalling it makes blocked Dequeue calls
        /// return null.
        /// </summary>
        private EventWaitHandle _shutdownHandle = new ManualResetEvent(false);

        private bool disposed;

        internal BlockingQueue()
        {
        }

        void IDisposable.Dispose()
        {
            Close();
        }

        public void Enqueue(T message)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("MessageQueue.waitHandle");
            }

            lock (_lock)
            {
                _queue.Enqueue(message);
            }

            _waitHandle.Set();
        }

        public T DequeueNonBlocking()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("MessageQueue.waitHandle");
            }

            T message = null;

            lock (_lock)
            {
                try
                {
                    // Queue.Dequeue throws InvalidOperationException when the queue is empty; the
                    // exception is swallowed so an empty queue yields null.
                    message = _queue.Dequeue();
                }
                catch (InvalidOperationException)
                {
                }
            }

            return message;
        }

        public T Dequeue()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("MessageQueue.waitHandle");
            }

            T message = null;

            while (true)
            {
                lock (_lock)
                {
                    try
                    {
                        message = _queue.Dequeue();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }

                if (message != null)
                {
                    return message;
                }

                // WaitAny returns the array index of the signalled handle, so 1 means shutdown. A
                // stale signal at index 0 just loops back to retry.
                int index = WaitHandle.WaitAny(new WaitHandle[] { _waitHandle, _shutdownHandle });
                if (index == 1)
                {
                    //shutdownHandle signalled, return null
                    return null;
                }
            }
        }

        public T Dequeue(int timeout)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("MessageQueue.waitHandle");
            }

            T message = null;

            while (true)
            {
                lock (_lock)
                {
                    try
                    {
                        message = _queue.Dequeue();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }

                if (message != null)
                {
                    return message;
                }

                // The timeout applies to each wait, so if another consumer takes the item after a
                // wake-up, the total wait can exceed the timeout.
                int index = WaitHandle.WaitAny(new WaitHandle[] { _waitHandle, _shutdownHandle }, timeout);
                if (index == 1 || index == WaitHandle.WaitTimeout)
                {
                    //shutdownHandle signalled or timeout reached, return null
                    return null;
                }
            }
        }

        public IBlockingQueue<T> GetForNewPeer()
        {
            // Every peer receives this same instance and so shares one queue.
            return this;
        }

        public void SetShutdownWaitHandle(EventWaitHandle shutdownHandle)
        {
            // Waits already in progress keep the handle array they were given; only later waits
            // see the new handle.
            _shutdownHandle = shutdownHandle;
        }

        public void Close()
        {
            // Only _waitHandle is closed during disposal; the shutdown handle is left open.
            _waitHandle.Reset();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposed = true;
                try
                {
                    _waitHandle.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
