/*
 * An Apex unit facade that caches the unit's HumanoidSpeedComponent during Initialize. SetSpeed
 * relies on Initialize having run first. The factory gives Apex a new EnemyFacade on each request.
 */
using UnityEngine;
using Apex.Steering.Components;

public class EnemyFacade : Apex.Units.UnitFacade {

	HumanoidSpeedComponent _speeder;

	public override void Initialize(UnityEngine.GameObject unitObject)
	{
		base.Initialize(unitObject);
		_speeder = unitObject.GetComponent<HumanoidSpeedComponent>();
	}

	public void SetSpeed(float speed)
	{
		_speeder.walkSpeed = speed;
	}

}

public class EnemyFacadeFactory : UnityEngine.MonoBehaviour, Apex.Units.IUnitFacadeFactory{

	public Apex.Units.IUnitFacade CreateUnitFacade()
	{
		return new EnemyFacade();
	}
}
