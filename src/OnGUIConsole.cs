/*
 * Keeps a single persistent on-screen console that records every Unity log message and draws the
 * messages in an IMGUI scroll view. Awake destroys any other instance's GameObject, registers the
 * log callback and keeps this object across scene loads. Entries are colored by severity, and the
 * Hide and Clear buttons toggle the view and empty the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnGUIConsole : MonoBehaviour
{
	
	struct MyLog
	{
		public string condition;
		public string stackTrace;
		public LogType type;
		
		public MyLog(string _condition, string _stack, LogType _type)
		{
			condition = _condition;
			stackTrace = _stack;
			type = _type;
		}
	};
	
	Vector2 scrollPosition;
	
	bool hide = false;
	
	List<MyLog> logs = new List<MyLog>();
	
	void Awake()
	{
		// FindObjectOfType may return this same instance, so the GameObject comparison keeps the
		// console from destroying itself.
		Object check = GameObject.FindObjectOfType(typeof(OnGUIConsole));
		if(check != null && (check as OnGUIConsole).gameObject != gameObject)
    	Destroy((check as OnGUIConsole).gameObject);
		
		Application.RegisterLogCallback(new Application.LogCallback(OnLogCallbackHandler));
        DontDestroyOnLoad(gameObject);
	}
	
	private void OnLogCallbackHandler(string condition, string stackTrace, LogType type)
	{
		
    	// The list grows with every message until Clear is pressed.
    	logs.Add( new MyLog(condition, stackTrace, type));
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(0, 0, 60, 30), "Hide"))
		{
			hide = !hide;
		}
		
		if(GUI.Button(new Rect(65, 0, 60, 30), "Clear"))
		{
			logs.Clear();
		}
		
		if(GUI.Button(new Rect(130, 0, 75, 30), "Resources"))
		{
		}
		
		if(hide == false)
		{
			// Row i is drawn at y = 32 + 95*i inside content as tall as the rows; for example, entry
			// 10 starts at 982.
			scrollPosition = GUI.BeginScrollView(new Rect(0, 0, Screen.width, Screen.height/2f), scrollPosition, new Rect(0, 0, Screen.width, 32 + logs.Count*95));
			
			for(int i=0; i < logs.Count; ++i)
			{
				MyLog log = logs[i];
				
				if(log.type == LogType.Error || log.type == LogType.Exception)
				{
					GUI.color = Color.red;
				}
				else if(log.type == LogType.Warning)
				{
					GUI.color = Color.yellow;
				}
				else
				{
					GUI.color = Color.white;
				}
				
					
				GUI.TextArea(new Rect(0, 32 + i*95, Screen.width, 90), log.condition + " " + log.stackTrace + " ");
			}
			
			GUI.EndScrollView();
		}
	}
}
