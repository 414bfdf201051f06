/*
 * Routes visual-effect requests to pooled effect objects and toggles one speed-line particle
 * system, as a singleton. Every entry point returns silently when its pool or particle reference
 * is unassigned. Car explosions and speed lines also need GlobalDefine.IsGoodPhone() to be true.
 */
using UnityEngine;

public class FXManager : Singleton<FXManager> {

	public ObjectPooling strikeObjectPooling;
	public ObjectPooling carDestroyPooling;
	public ObjectPooling nosParticleBluePooling;
	public ObjectPooling nosParticleYellowPooling;

	public ParticleSystem particleSpeedLine;

	protected override void Awake ()
	{
		base.Awake ();

		// Speed lines start hidden, so they appear only through ShowSpeedLine.
		if(particleSpeedLine != null)
		{
			GameHelper.SetActive(particleSpeedLine.gameObject,false);
		}
	}

	public void CollisionSpark(Collision collision,float carSpeed)
	{
		if(strikeObjectPooling == null)
		{
			return ;
		}
		
		strikeObjectPooling.CollisionSpark(collision,carSpeed);
	}
	
	public void NOSGet(Vector3 nosPosition,string name)
	{
		if(Utils.isNull(name))
		{
			return ;
		}
		
		// The name must equal "NOSYellow" or "NOSBlue" exactly, and any other name does nothing.
		// Both NOS pools spawn their effect through CarExplosion at the given position.
		if(name.Equals("NOSYellow") && nosParticleYellowPooling != null)
		{
			nosParticleYellowPooling.CarExplosion(nosPosition);
		}
		else if(name.Equals("NOSBlue") && nosParticleBluePooling != null)
		{
			nosParticleBluePooling.CarExplosion(nosPosition);
		}
	}
	
	public GameObject CarExplosion(Vector3 carPos)
	{
		
		// Returns null when skipped, so callers must handle a null result.
		if(carDestroyPooling == null || !GlobalDefine.IsGoodPhone())
		{
			return null;
		}

		return carDestroyPooling.CarExplosion(carPos);
	}

	
	public void ShowSpeedLine(bool visible)
	{

		if(particleSpeedLine == null || !GlobalDefine.IsGoodPhone())
		{
			return ;
		}

		GameHelper.SetActive(particleSpeedLine.gameObject,visible);

		
		// Resetting time restarts the effect from its start, and Clear removes live particles so
		// hiding takes effect at once.
		if(visible)
		{
			particleSpeedLine.time = 0.0f;
			particleSpeedLine.Play();
		}
		else
		{	
			particleSpeedLine.Clear();
			particleSpeedLine.Stop();
		}
	}
}
