/// <summary>
/// A Reasonator of bools: each reason holds true or false, e.g. a reason to ignore hover.
/// </summary>
public class Reasonator : Reasonator<bool> {
}

public partial class Reasonator<T> {
	public partial class Reason {
		public Reason(int id, string reason, T value) {
			this.id = id;
			this.reason = reason;
			this.value = value;
		}
	}
}
