/*
 * A composite operation: Execute runs each inserted operation with the same arguments in insertion
 * order, rebinds the binder list when a result is non-null and zero or more, swallows exceptions
 * so later operations still run, and returns null.
 */
using System.Collections;

namespace Brironix.UISigma.Layout
{
	public class ValidateOperationContainer : IOperation, IEnumerable
	{
		private IList operations = new ArrayList();
		private ItemBinderList binderList;

		public ValidateOperationContainer(ItemBinderList binderList)
		{
            this.binderList = binderList;
        }

        IEnumerator IEnumerable.GetEnumerator()
		{
			return this.operations.GetEnumerator();
		}

		object IOperation.Execute(params object[] parms)
		{
			foreach(IOperation operation in this.operations)
			{
				try
				{
					object result = operation.Execute(parms);
					if(result!=null && (int)result>=0)
						binderList.Bind();
				}
				catch
				{
				}
			}
			return null;
		}

		void IOperation.Insert(IOperation op)
		{
			this.operations.Add(op);
		}

		void IOperation.Remove(IOperation op)
		{
			this.operations.Remove(op);
		}
	}
}
