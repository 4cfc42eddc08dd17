// Stand-in for iTween: a small working replacement for MoveTo and Stop with the keys this game
// passes (x, y, time, easeType, islocal, onComplete). Moves are linear; it is not iTween itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutQuart, easeInOutExpo }

	Vector3 from, to;
	float time, elapsed;
	bool isLocal;
	string onComplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves the local (islocal) or world position over the time, then sends onComplete to the object.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween move = target.AddComponent<iTween>();
		move.isLocal = args["islocal"] is bool && (bool)args["islocal"];
		move.from = move.isLocal ? target.transform.localPosition : target.transform.position;
		move.to = new Vector3(Convert.ToSingle(args["x"]), Convert.ToSingle(args["y"]), move.from.z);
		move.time = Convert.ToSingle(args["time"]);
		move.onComplete = args["onComplete"] as string;
	}

	/// <summary>Ends the object's moves without their onComplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween move in target.GetComponents<iTween>())
		{
			move.enabled = false;
			Destroy(move);
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		Vector3 p = Vector3.Lerp(from, to, Mathf.Clamp(elapsed / time, 0, 1));
		if (isLocal) transform.localPosition = p; else transform.position = p;
		if (elapsed < time) return;
		enabled = false;
		Destroy(this);
		if (onComplete != null) gameObject.SendMessage(onComplete);
	}
}
