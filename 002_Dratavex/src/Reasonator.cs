/*
 * Keeps id-tagged reasons, each with a value, and Value reports the first reason's value or the
 * type's default when there are none. AddReason hands out increasing ids, which SetValue and
 * RemoveReason then use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Reasonator<T> {
	public const string genericReason = "generic";

	[HideInInspector]
	public int lastId = 0;

	public List<Reason> reasons = new List<Reason>();

	public T Value {
		get {
			return reasons.Count > 0 ? reasons[0].value : default;
		}
	}

	public void SetValue(int reasonID, T value) {
		// For an unknown id, FirstOrDefault yields null and the assignment throws.
		reasons.FirstOrDefault(x => x.id == reasonID).value = value;
	}

	public int AddReason(string newReason, T value) {
		reasons.Add(new Reason(lastId = lastId + 1, newReason, value));

		return lastId;
	}

	public void RemoveReason(int reasonID) {
		reasons.RemoveAll(x => x.id == reasonID);
	}

	public bool HasReasons() {
		return reasons.IsValid();
	}

	public partial class Reason {
		public int id;
		public string reason;
		public T value;
	}
}
