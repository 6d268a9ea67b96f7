/*
 * Runs a full-screen black fade for scene changes through static state, so any script can call
 * Open or Close. Update moves position toward the target at one unit per second. On reaching fully
 * closed with a level name pending, it loads that level once and clears the name. OnGUI draws the
 * fade and, while fully closed, a looping loading animation.
 */
using UnityEngine;

public class HLCurtain : MonoBehaviour 
{
	public static float position; //0 = open, 1 = close

	static Texture2D texture;

	static float targetPosition;

	public Texture2D[] sequence;

	public static string targetLevel;

	public string loadingDescription;

	public static void Open()
	{
		targetPosition = 0;
	}

	public static void Close(string level)
	{
		print ("closing");
		targetLevel = level;
		targetPosition = 1;
	}

	void Start()
	{
		if(texture) return;

		// The texture is static, so only the first curtain creates the 1x1 black pixel and later
		// instances reuse it.
		texture = new Texture2D(1,1);
		texture.SetPixel(0,0,Color.black);
		texture.Apply();
	}

	void Update()
	{
		position = Mathf.MoveTowards(position, targetPosition, 1 * Time.deltaTime);
		if(position == 1 && !string.IsNullOrEmpty(targetLevel))
		{
			Application.LoadLevel(targetLevel);
			targetLevel = null;
		}
	}

	void OnGUI()
	{
		if(position == 0) return;

		GUI.depth = -999;
		GUI.color = new Color(1,1,1,position);
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), texture);

		// Frames advance three per second. For example, at time 2.5 with 4 frames, the index is 7
		// % 4 = 3.
		if(position == 1 && sequence.Length > 0)
			GUI.DrawTexture(new Rect(Screen.width/2-80, Screen.height/2-80,160,160), sequence[(int)(Time.time * 3) % sequence.Length]);
	}
}
