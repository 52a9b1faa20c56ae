using UnityEngine;
using UIWidgets;

/// <summary>
/// Sample Progressbar: simplest Progressbar initial initialization.
/// </summary>
[RequireComponent(typeof(Progressbar))]
public class SampleProgressbar : MonoBehaviour
{
	void Start()
	{
		// Label shows current value over maximum, e.g. "30 / 100".
		GetComponent<Progressbar>().TextFunc = x => (string.Format("Exp to next level: {0} / {1}", x.Value, x.Max));
	}
}
