/*
 * Adapts a non-generic IEnumerator to IEnumerator<object>; MoveNext, Reset and Current pass
 * through, so the wrapper keeps the wrapped enumerator's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Collections
{
	internal class IEnumeratorWrapper : IEnumerator<object>
	{
		IEnumerator parent;

		public IEnumeratorWrapper (IEnumerator enumerator)
		{
			this.parent = enumerator;
		}

		public void Dispose ()
		{
			// A non-generic enumerator need not be disposable, so disposal happens only when it
			// implements IDisposable.
			IDisposable dispose = this.parent as IDisposable;
			if (dispose != null) {
				dispose.Dispose ();
			}
		}

		public bool MoveNext ()
		{
            return this.parent.MoveNext();
		}

		public void Reset ()
		{
            this.parent.Reset();
		}

		public object Current {
			get { return this.parent.Current; }
		}

        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
