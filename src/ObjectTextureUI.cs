using UnityEngine;

public class ObjectTextureUI : MonoBehaviour {

    public Vector3 size;

    public Texture2D mTexture; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        // TransformDirection rotates size but ignores scale, and the drawn cube stays
        // axis-aligned.
        Gizmos.DrawWireCube(transform.position, transform.TransformDirection(size));
    }
}
