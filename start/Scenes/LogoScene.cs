// The logo scene, the first of the build: the maker's movie plays on a GUITexture with its sound,
// then Com.LogoUI loads the main menu (主菜单, scene index 1). The movie is a blank placeholder of
// a few seconds.
using UnityEngine;

public static partial class Scenes
{
    // Seconds the placeholder logo movie lasts.
    public const float LogoMovieSeconds = 3f;

    public static void BuildLogo()
    {
        // The UI root only holds the panel LogoUI switches off (detectPanel).
        GameObject root = SceneKit.Make(null, "UI Root (2D)");
        root.AddComponent<UIRoot>();
        Camera camera = MenuUICamera(root.transform, 0f);
        UIPanel detectPanel = SceneKit.Make<UIPanel>(camera.transform, "Panel");
        SceneKit.SetUILayer(root);
        root.transform.localScale = SceneKit.UIRootScale();

        MovieTexture movie = new MovieTexture();
        movie.name = "logo";
        movie.duration = LogoMovieSeconds;
        AudioClip sound = new AudioClip();
        sound.name = "logo";
        sound.length = LogoMovieSeconds;
        movie.audioClip = sound;

        GameObject logo = SceneKit.Make(null, "Logo");
        GUITexture texture = logo.AddComponent<GUITexture>();
        AudioSource source = logo.AddComponent<AudioSource>();
        Com.LogoUI logoUI = logo.AddComponent<Com.LogoUI>();
        logoUI.texture = texture;
        logoUI.logo = movie;
        logoUI.source = source;
        logoUI.detectPanel = detectPanel;
    }

    // NGUI's 2D camera under a UI root: orthographic, one unit from the centre to the top edge,
    // seeing the interface layer, with the UICamera that sends it the mouse.
    static Camera MenuUICamera(Transform root, float depth)
    {
        Camera camera = SceneKit.Make<Camera>(root, "Camera");
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        camera.nearClipPlane = -2f;
        camera.farClipPlane = 2f;
        camera.depth = depth;
        camera.cullingMask = 1 << (int)GameLayerMask.NGUI;
        camera.gameObject.AddComponent<UICamera>();
        return camera;
    }

}
