namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// The severity of a field's errors; the default value is Empty, meaning no error.
	/// </summary>
	public struct SevLevel
	{
		private int _level;

		private SevLevel(int level)
		{
			_level = level;
		}

		public static SevLevel Empty
		{
			get
			{
				return new SevLevel();
			}
		}

		public static SevLevel Error
		{
			get
			{
				return new SevLevel(1);
			}
		}

		public bool IsEmpty()
		{
			return _level == 0;
		}
	}
}
