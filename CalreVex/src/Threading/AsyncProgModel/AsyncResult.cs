/*
 * Whoever runs the request creates this object with the caller's callback and state and later
 * calls one SetAsCompleted overload; a second call throws. EndInvoke then returns the result or
 * rethrows the stored exception, waiting first if the request is still pending. m_completedState
 * is the single switch every thread reads, and it is flipped atomically. The wait event is created
 * only when someone asks for AsyncWaitHandle, so a request that finishes before anyone waits never
 * allocates one.
 */
using System;
using System.Threading;

namespace CalreVex.Threading.AsyncProgModel
{
    /// <summary>
    /// IAsyncResult for a request that completes once, with either a result or an exception;
    /// EndInvoke waits for the completion and rethrows the exception.
    /// </summary>
    public class AsyncResult<TResult> : IAsyncResult
    {
        private readonly AsyncCallback m_asyncCallback;
        private readonly object m_asyncState;
        // 0 pending, 1 completed synchronously, 2 completed asynchronously
        private int m_completedState;
        /// <summary>
        /// Stays null until AsyncWaitHandle is read.
        /// </summary>
        private ManualResetEvent m_asyncWaitHandle;
        private TResult m_result;
        private Exception m_exception;

        public AsyncResult(AsyncCallback asyncCallback, object state)
        {
            m_asyncCallback = asyncCallback;
            m_asyncState = state;
        }

        public void SetAsCompleted(TResult result, bool completedSynchronously)
        {
            // The result is written before the completion flag. The interlocked exchange that sets
            // the flag is a full fence, so any thread that sees the request completed also sees
            // this value.
            m_result = result;
            SetAsCompleted((Exception)null, completedSynchronously);
        }

        public void SetAsCompleted(Exception exception, bool completedSynchronously)
        {
            m_exception = exception;
            // The exchange marks completion and also detects a second call, since only the first
            // sees the old value 0.
            if (Interlocked.Exchange(ref m_completedState, completedSynchronously ? 1 : 2) != 0)
            {
                throw new InvalidOperationException("The result can be set only once.");
            }
            // The event is signalled before the callback runs, so a callback that calls EndInvoke
            // does not block.
            m_asyncWaitHandle?.Set();
            m_asyncCallback?.Invoke(this);
        }

        public TResult EndInvoke()
        {
            // Checking the flag first means no event is created for a request that has already
            // finished.
            if (!IsCompleted)
            {
                AsyncWaitHandle.WaitOne();
            }
            if (m_exception != null)
            {
                throw m_exception;
            }
            return m_result;
        }

        public object AsyncState { get { return m_asyncState; } }

        public bool CompletedSynchronously { get { return Volatile.Read(ref m_completedState) == 1; } }

        public bool IsCompleted { get { return Volatile.Read(ref m_completedState) != 0; } }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (m_asyncWaitHandle == null)
                {
                    var handle = new ManualResetEvent(false);
                    // If two threads race to create the event, the loser closes its own and both
                    // use the one that was stored.
                    if (Interlocked.CompareExchange(ref m_asyncWaitHandle, handle, null) != null)
                    {
                        handle.Close();
                    }
                    // Completion may have run before the event existed.
                    if (IsCompleted)
                    {
                        m_asyncWaitHandle.Set();
                    }
                }
                return m_asyncWaitHandle;
            }
        }
    }
}
