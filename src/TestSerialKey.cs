/*
 * Test harness for SerialKey: Start generates a key from the UTF-16 bytes of the password, and
 * OnGUI revalidates the edited key on every GUI pass and makes a new one on Create.
 */
using UnityEngine;
using Serial;
using System.Text;

public class TestSerialKey : MonoBehaviour 
{

	public string     password;
	public byte[]     passwordByte;
	public string     cdKey;


	// Use this for initialization
	void Start ()
	{
		password = "SERIAL_KEY_SECRET_PLACEHOLDER";
		// Validate must get these same bytes, because another encoding of the same text gives
		// different bytes and fails.
		passwordByte = Encoding.Unicode.GetBytes (password);
		cdKey = SerialKey.Generate (passwordByte);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnGUI()
	{
		cdKey = GUILayout.TextField(cdKey, GUILayout.Width(Screen.width));
		if (SerialKey.Validate(cdKey, passwordByte))
		{
			GUILayout.Label("Cdkey可用!");
		}
		else
		{
			GUILayout.Label("Cdkey不可用!");
		}

		if (GUILayout.Button("Create"))
		{
			cdKey = SerialKey.Generate (passwordByte);
		}
	}
}
