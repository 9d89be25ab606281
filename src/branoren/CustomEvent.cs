namespace branoren {
	/// <summary>
	/// An event with a type and an optional payload; target is the dispatcher that sent it.
	/// </summary>
	public class CustomEvent {

		private readonly string _type;
		private readonly object _data;

		public CustomEvent(string type, object data = null) {
			_type = type;
			_data = data;
		}

		public string type {
			get {
				return _type;
			}
		}

		public object data {
			get {
				return _data;
			}
		}

		public object target { get; internal set; }
	}
}
