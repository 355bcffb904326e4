/*
 * Holds inspector-set references and timing values for an opening animation, and its Awake does no
 * work.
 */
using UnityEngine;

public class OpeningFirstEnterAnimation : MonoBehaviour {
	
	public Animator animator = null;
	
	public GameObject dduing = null;
	
	public GameObject startPosition = null;
	
	public ParticleSystem particle = null;
	
	public float animationTime = 3f;         //UI Music Dduing Dduing Dduing! delay time
	public float cameraMoveTime = 3f;       
	public float cameraDelayTime = 1f;       
	
	void Awake() {
    }
}
