// Stand-in for the iTween library (not iTween itself): MoveTo, ScaleTo and ShakePosition run as a
// component on the object for "time" seconds of game time and end exactly on the target; a shake
// jitters within its amount and returns to where it began. Ease types are kept but not applied.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeOutCirc }

	bool scale, local, shake;
	Vector3 from, to;
	float duration, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Add(target, false, args.ContainsKey("islocal") && (bool)args["islocal"], false, (Vector3)args["position"], args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Add(target, true, true, false, (Vector3)args["scale"], args);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Add(target, false, true, true, amount, Hash("time", time));
	}

	static void Add(GameObject target, bool scale, bool local, bool shake, Vector3 to, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.scale = scale;
		tween.local = local;
		tween.shake = shake;
		tween.to = to;
		tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.from = tween.Value;
	}

	Vector3 Value
	{
		get { return scale ? transform.localScale : local ? transform.localPosition : transform.position; }
		set
		{
			if (scale) transform.localScale = value;
			else if (local) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= duration)
		{
			Value = shake ? from : to;
			Destroy(this);
		}
		else if (shake)
		{
			Value = from + new Vector3(Random.Range(-to.x, to.x), Random.Range(-to.y, to.y), Random.Range(-to.z, to.z));
		}
		else
		{
			Value = Vector3.Lerp(from, to, elapsed / duration);
		}
	}
}
