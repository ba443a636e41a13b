/*
 * Small working replacement of the iTween tween library, written from what its callers ask of it:
 * Hash, MoveTo, ShakePosition, ValueTo and Stab. Each tween runs frame by frame as a component on
 * its object, after its delay, and removes itself when done.
 */
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	Hashtable args;
	string kind;
	bool begun, local;
	float elapsed, delay, duration;
	Vector3 from, to, offset;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	// To "position", or to "x" or "y" alone; over "time" seconds or at "speed" units a second;
	// "islocal" moves the local position; "oncomplete" is sent to the object at the end.
	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, "move", args);
	}

	// Offsets the local position at random within plus or minus "amount", fading over "time", then
	// takes its offset back off.
	public static void ShakePosition(GameObject target, Hashtable args) {
		Launch(target, "shake", args);
	}

	// Sends "onupdate" the value going from "from" to "to" each frame, ending exactly on "to".
	public static void ValueTo(GameObject target, Hashtable args) {
		Launch(target, "value", args);
	}

	public static void Stab(GameObject target, Hashtable args) {
		AudioSource source = target.GetComponent<AudioSource>();
		source.clip = (AudioClip)args["audioclip"];
		source.volume = Number(args, "volume", 1f);
		source.pitch = Number(args, "pitch", 1f);
		source.Play();
	}

	static void Launch(GameObject target, string kind, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = Number(args, "delay", 0f);
	}

	static float Number(Hashtable args, string key, float otherwise) {
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : otherwise;
	}

	void Begin() {
		begun = true;
		duration = Number(args, "time", 1f);
		if (kind == "move") {
			local = args.ContainsKey("islocal") && (bool)args["islocal"];
			from = local ? transform.localPosition : transform.position;
			to = args.ContainsKey("position") ? (Vector3)args["position"] : new Vector3(Number(args, "x", from.x), Number(args, "y", from.y), from.z);
			if (args.ContainsKey("speed"))
				duration = (to - from).magnitude / Number(args, "speed", 1f);
		}
		else if (kind == "value") {
			from.x = Number(args, "from", 0f);
			to.x = Number(args, "to", 1f);
		}
		else {
			to = (Vector3)args["amount"];
		}
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float t = duration > 0f ? Mathf.Clamp((elapsed - delay) / duration, 0f, 1f) : 1f;
		if (kind == "move") {
			Vector3 position = t < 1f ? from + (to - from) * Ease(t) : to;
			if (local) transform.localPosition = position;
			else transform.position = position;
		}
		else if (kind == "value") {
			gameObject.SendMessage((string)args["onupdate"], t < 1f ? from.x + (to.x - from.x) * Ease(t) : to.x);
		}
		else {
			float fade = 1f - t;
			Vector3 shake = new Vector3(Random.Range(-to.x, to.x) * fade, Random.Range(-to.y, to.y) * fade, Random.Range(-to.z, to.z) * fade);
			transform.localPosition = transform.localPosition - offset + shake;
			offset = shake;
		}
		if (t < 1f) return;
		Destroy(this);
		if (args.ContainsKey("oncomplete"))
			gameObject.SendMessage((string)args["oncomplete"]);
	}

	float Ease(float t) {
		switch (args.ContainsKey("easetype") ? (string)args["easetype"] : "linear") {
			case "easeInOutSine":
				return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case "easeOutBack":
				t -= 1f;
				return t * t * (2.70158f * t + 1.70158f) + 1f;
			default:
				return t;
		}
	}
}
