/*
 * Places a row of coloured particles along x and pushes them to the particle system every frame.
 */
using UnityEngine;

public class TestParticle : MonoBehaviour {

	public int resolution = 10;
	private ParticleSystem.Particle[] points;
	// Use this for initialization
	void Start () {
        points = new ParticleSystem.Particle[resolution];
		// With resolution 10 the step is 1/9, so x runs from 0 to 1.
		float step = 1f / (resolution - 1);
        for (int i = 0; i < resolution; i++)
		{
			float x = i * step;
			points[i].position = new Vector3(x, 0, 0);
			points[i].color = new Color(x, 0, 0);
			points[i].size = 0.1f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		particleSystem.SetParticles(points, points.Length);
	}
}
