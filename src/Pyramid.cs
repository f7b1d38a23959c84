/*
 * Acts as a level obstacle that can be destroyed: BlowUp hides it, turns off its collider and
 * plays particles, and Reset brings it back.
 */
using UnityEngine;

public class Pyramid : LevelObject
{
	public ParticleSystem destroyParticle;
	
	public override void BlowUp()
	{
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
	
		destroyParticle.Play ();
	}
	
	public override void Reset()
	{
		GetComponent<Renderer>().enabled = true;
		GetComponent<Collider>().enabled = true;
	}
}
