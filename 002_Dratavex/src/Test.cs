using UnityEngine;

/// <summary>
/// Component whose empty Start does nothing at runtime.
/// </summary>
public class Test : MonoBehaviour
{
	private void Start() {
		
	}
}
