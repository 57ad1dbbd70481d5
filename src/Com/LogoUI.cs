/*
 * Plays an intro movie and its soundtrack full-screen at the native resolution. When playback
 * stops, it hides the movie texture and loads the next scene.
 */
using UnityEngine;

namespace Com
{
public class LogoUI : MonoBehaviour 
{
	public GUITexture texture;
	public MovieTexture logo;
	public AudioSource source;

	private bool mIsLoadComplete;
    public UIPanel detectPanel;
    void Start () 
	{
		mIsLoadComplete = false;

		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        QualitySettings.SetQualityLevel(5);
		logo.Play();
		logo.loop = false;

		source.clip = logo.audioClip;
		source.Play();

        detectPanel.enabled = false;
	}

    void Update()
    {

        // The movie is set not to loop, so isPlaying turns false once it ends.
        if (!mIsLoadComplete && !logo.isPlaying)
        {
            texture.enabled = false;
            mIsLoadComplete = true;
        }

        if (mIsLoadComplete)
        {
            detectPanel.enabled = false;
            Application.LoadLevel("主菜单");
        }
    }

}
}
