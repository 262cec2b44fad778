// Stand-in for the iTween tweening library; not the real library. Each call adds an iTween
// component to the target that runs the tween after "delay" over "time" (default 1 s), in scaled
// time unless "ignoretimescale", and sends "onstart", "onupdate" and "oncomplete" by name to their
// targets (default the tweened object). Keys are read in any case. Eases keep their direction but
// not overshoot (back and elastic ease like quad). A finished or stopped tween
// destroys its component.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// The eases the game names (as strings or values).
	public enum EaseType
	{
		linear,
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInOutCirc,
		easeInBack, easeOutBack,
		easeInElastic, easeOutElastic
	}

	private enum Kind { Scale, MoveTo, MoveBy, RotateTo, RotateBy, Color, Fade, Value }

	// One object whose colour a ColorTo/FadeTo changes.
	private class ColorHolder
	{
		public SpriteRenderer sprite;
		public TextMesh text;
		public Renderer renderer;
		public Color from;
		public Color to;
	}

	private Kind kind;
	private Hashtable args;
	private float duration;
	private float delay;
	private bool realTime;
	private bool isLocal;
	private int easePower;
	private int easeShape;		// 0 linear, 1 in, 2 out, 3 in-out
	private bool begun;
	private bool done;
	private float waited;
	private float runTime;

	private Vector3 fromVector;
	private Vector3 toVector;
	private Vector3 appliedVector;
	private List<ColorHolder> colors;
	private object fromValue;
	private object toValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) {
			Debug.LogError("iTween.Hash: odd number of arguments");
			return table;
		}
		for (int i = 0; i < args.Length; i += 2) {
			object key = args[i];
			if (key is string)
				key = ((string)key).ToLowerInvariant();
			table[key] = args[i + 1];
		}
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	/// <summary>
	/// Ends every tween on target at once, without their oncomplete.
	/// </summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Kill();
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null) {
			Debug.LogWarning("iTween: target is missing");
			return;
		}
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry entry in args) {
			object key = entry.Key is string ? ((string)entry.Key).ToLowerInvariant() : entry.Key;
			clean[key] = entry.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = clean;
		tween.duration = clean.ContainsKey("time") ? Convert.ToSingle(clean["time"]) : 1f;
		tween.delay = clean.ContainsKey("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		tween.realTime = clean.ContainsKey("ignoretimescale") && (bool)clean["ignoretimescale"];
		tween.isLocal = clean.ContainsKey("islocal") && (bool)clean["islocal"];
		// Keys this stub never reads, such as speed, looptype and path, have no effect here,
		// unlike iTween, where speed can stand in for time and looptype repeats the tween.
		tween.SetEase(clean["easetype"]);
	}

	private void SetEase(object easeArg)
	{
		// Without an easetype the tween runs linear in this stub, unlike iTween, whose default
		// ease is easeOutExpo; easeOutExpo is not in this enum, so naming it as a string also
		// falls back to linear with a warning.
		EaseType ease = EaseType.linear;
		if (easeArg is EaseType) {
			ease = (EaseType)easeArg;
		} else if (easeArg is string) {
			if (!Enum.TryParse((string)easeArg, true, out ease)) {
				Debug.LogWarning("iTween: unknown easetype " + easeArg);
				ease = EaseType.linear;
			}
		}
		string name = ease.ToString();
		easeShape = name.StartsWith("easeInOut") ? 3 : name.StartsWith("easeIn") ? 1 : name.StartsWith("easeOut") ? 2 : 0;
		easePower = 2;
		if (name.EndsWith("Quart"))
			easePower = 4;
		else if (name.EndsWith("Quint"))
			easePower = 5;
	}

	private float Ease(float t)
	{
		switch (easeShape) {
		case 1:
			return Mathf.Pow(t, easePower);
		case 2:
			return 1f - Mathf.Pow(1f - t, easePower);
		case 3:
			if (t < 0.5f)
				return 0.5f * Mathf.Pow(2f * t, easePower);
			return 1f - 0.5f * Mathf.Pow(2f - 2f * t, easePower);
		default:
			return t;
		}
	}

	void Update()
	{
		if (done)
			return;
		float dt = realTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!begun) {
			waited += dt;
			if (waited < delay)
				return;
			dt = waited - delay;
			Begin();
		}
		runTime += dt;
		float t = duration <= 0f ? 1f : Mathf.Clamp01(runTime / duration);
		object value = Apply(t >= 1f ? 1f : Ease(t));
		if (args.ContainsKey("onupdate"))
			Send("onupdate", kind == Kind.Value ? value : args["onupdateparams"]);
		if (t >= 1f) {
			Kill();
			Send("oncomplete", args["oncompleteparams"]);
		}
	}

	private void Kill()
	{
		done = true;
		Destroy(this);
	}

	// Takes the start values as they are when the delay has passed, and ends any running tween of
	// the same sort on this object.
	private void Begin()
	{
		begun = true;
		foreach (iTween other in gameObject.GetComponents<iTween>()) {
			if (other != this && other.begun && !other.done && kind != Kind.Value && SameSort(other.kind, kind))
				other.Kill();
		}
		Transform tr = transform;
		switch (kind) {
		case Kind.Scale:
			fromVector = tr.localScale;
			toVector = TargetVector("scale", fromVector);
			break;
		case Kind.MoveTo:
			fromVector = isLocal ? tr.localPosition : tr.position;
			toVector = TargetVector("position", fromVector);
			break;
		case Kind.RotateTo:
			fromVector = isLocal ? tr.localEulerAngles : tr.eulerAngles;
			toVector = TargetVector("rotation", fromVector);
			break;
		case Kind.MoveBy:
			toVector = TargetVector("amount", Vector3.zero);
			appliedVector = Vector3.zero;
			break;
		case Kind.RotateBy:
			// RotateBy amounts are whole turns.
			toVector = TargetVector("amount", Vector3.zero) * 360f;
			appliedVector = Vector3.zero;
			break;
		case Kind.Color:
		case Kind.Fade:
			colors = new List<ColorHolder>();
			foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
				AddColorHolder(child.gameObject);
			break;
		case Kind.Value:
			fromValue = args["from"];
			toValue = args["to"];
			break;
		}
		if (args.ContainsKey("onstart"))
			Send("onstart", args["onstartparams"]);
	}

	private static bool SameSort(Kind a, Kind b)
	{
		return Sort(a) == Sort(b);
	}

	private static int Sort(Kind k)
	{
		switch (k) {
		case Kind.MoveTo:
		case Kind.MoveBy:
			return 1;
		case Kind.RotateTo:
		case Kind.RotateBy:
			return 2;
		case Kind.Color:
		case Kind.Fade:
			return 3;
		case Kind.Scale:
			return 4;
		default:
			return 0;
		}
	}

	// The whole vector from vectorKey, then "x"/"y"/"z" replace single components.
	private Vector3 TargetVector(string vectorKey, Vector3 start)
	{
		Vector3 v = start;
		if (args.ContainsKey(vectorKey))
			v = (Vector3)args[vectorKey];
		if (args.ContainsKey("x"))
			v.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y"))
			v.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z"))
			v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	private void AddColorHolder(GameObject go)
	{
		ColorHolder holder = new ColorHolder();
		holder.sprite = go.GetComponent<SpriteRenderer>();
		if (holder.sprite == null)
			holder.text = go.GetComponent<TextMesh>();
		if (holder.sprite == null && holder.text == null) {
			holder.renderer = go.GetComponent<Renderer>();
			if (holder.renderer == null)
				return;
		}
		holder.from = GetColor(holder);
		Color to = holder.from;
		if (kind == Kind.Fade) {
			if (args.ContainsKey("alpha"))
				to.a = Convert.ToSingle(args["alpha"]);
			else if (args.ContainsKey("amount"))
				to.a = Convert.ToSingle(args["amount"]);
		} else {
			if (args.ContainsKey("color"))
				to = (Color)args["color"];
			if (args.ContainsKey("r"))
				to.r = Convert.ToSingle(args["r"]);
			if (args.ContainsKey("g"))
				to.g = Convert.ToSingle(args["g"]);
			if (args.ContainsKey("b"))
				to.b = Convert.ToSingle(args["b"]);
			if (args.ContainsKey("a"))
				to.a = Convert.ToSingle(args["a"]);
		}
		holder.to = to;
		colors.Add(holder);
	}

	private static Color GetColor(ColorHolder holder)
	{
		if (holder.sprite != null)
			return holder.sprite.color;
		if (holder.text != null)
			return holder.text.color;
		return holder.renderer.material.color;
	}

	private static void SetColor(ColorHolder holder, Color color)
	{
		if (holder.sprite != null)
			holder.sprite.color = color;
		else if (holder.text != null)
			holder.text.color = color;
		else if (holder.renderer != null)
			holder.renderer.material.color = color;
	}

	// Sets the tweened state for eased progress e (0..1); for ValueTo returns the current value.
	private object Apply(float e)
	{
		Transform tr = transform;
		switch (kind) {
		case Kind.Scale:
			tr.localScale = Vector3.Lerp(fromVector, toVector, e);
			break;
		case Kind.MoveTo:
			if (isLocal)
				tr.localPosition = Vector3.Lerp(fromVector, toVector, e);
			else
				tr.position = Vector3.Lerp(fromVector, toVector, e);
			break;
		case Kind.RotateTo:
			// Straight from start to target, so targets past 360 spin the whole way.
			Vector3 angles = fromVector + (toVector - fromVector) * e;
			if (isLocal)
				tr.localEulerAngles = angles;
			else
				tr.eulerAngles = angles;
			break;
		case Kind.MoveBy:
		case Kind.RotateBy:
			Vector3 step = toVector * e - appliedVector;
			appliedVector += step;
			if (kind == Kind.MoveBy)
				tr.Translate(step);
			else
				tr.Rotate(step);
			break;
		case Kind.Color:
		case Kind.Fade:
			foreach (ColorHolder holder in colors)
				SetColor(holder, Color.Lerp(holder.from, holder.to, e));
			break;
		case Kind.Value:
			return LerpValue(e);
		}
		return null;
	}

	// The current value, of the same type as "from" (Color, Vector3 or a number).
	private object LerpValue(float e)
	{
		if (fromValue is Color)
			return Color.Lerp((Color)fromValue, (Color)toValue, e);
		if (fromValue is Vector3)
			return Vector3.Lerp((Vector3)fromValue, (Vector3)toValue, e);
		float from = Convert.ToSingle(fromValue);
		float to = Convert.ToSingle(toValue);
		return from + (to - from) * e;
	}

	// Sends the method named by args[callbackKey] to its target (args[callbackKey + "target"],
	// default this object) as SendMessage does.
	private void Send(string callbackKey, object arg)
	{
		string method = args[callbackKey] as string;
		if (string.IsNullOrEmpty(method))
			return;
		GameObject target = gameObject;
		if (args.ContainsKey(callbackKey + "target"))
			target = args[callbackKey + "target"] as GameObject;
		if (target == null)
			return;
		if (arg == null)
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}
}
