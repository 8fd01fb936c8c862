// Stand-in for Apex Path / Apex Steer: unit facades that steer a unit straight to its destination (no path finding).
using System.Collections.Generic;
using System.Linq;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.Units;
using UnityEngine;

namespace Apex.Steering
{
    // Implemented by a unit's component: the facade calls it each frame while it steers.
    public interface IMoveUnits
    {
        void Move(Vector3 velocity, float deltaTime);
        void Rotate(Vector3 targetOrientation, float angularSpeed, float deltaTime);
        void Stop();
    }
}

namespace Apex.Steering.Components
{
    public class HumanoidSpeedComponent : MonoBehaviour
    {
        public float walkSpeed = 3f;
    }
}

namespace Apex.WorldGeometry
{
    public interface IHeightMap
    {
        Bounds bounds { get; }
        bool isGridBound { get; }
        float granularity { get; }
        float SampleHeight(Vector3 position);
        bool TrySampleHeight(Vector3 position, out float height);
        bool Contains(Vector3 pos);
    }
}

namespace Apex.Units
{
    public interface IUnitFacade
    {
        Vector3 actualVelocity { get; }
        void MoveTo(Vector3 position, bool append);
        void SetPreferredSpeed(float speed);
        void Stop();
    }

    // Found on the unit or elsewhere in the scene (Apex keeps it on the game world object).
    public interface IUnitFacadeFactory
    {
        IUnitFacade CreateUnitFacade();
    }

    // Each frame (after Update) heads horizontally for the next waypoint at the preferred speed
    // (or the HumanoidSpeedComponent's walkSpeed) through the unit's IMoveUnits; within 0.2 units
    // the waypoint is reached, and after the last one the unit's Stop is called.
    public class UnitFacade : IUnitFacade
    {
        public float angularSpeed = 2f * Mathf.PI;
        public float arrivalDistance = 0.2f;
        public GameObject gameObject { get; private set; }
        public Transform transform { get; private set; }
        public Vector3 actualVelocity { get; private set; }
        readonly List<Vector3> waypoints = new List<Vector3>();
        IMoveUnits mover;
        HumanoidSpeedComponent speeder;
        float preferredSpeed;
        Vector3 lastPosition;

        public virtual void Initialize(GameObject unitObject)
        {
            gameObject = unitObject;
            transform = unitObject.transform;
            mover = unitObject.GetComponent<IMoveUnits>();
            speeder = unitObject.GetComponent<HumanoidSpeedComponent>();
            lastPosition = transform.position;
        }

        public void MoveTo(Vector3 position, bool append)
        {
            if (!append)
                waypoints.Clear();
            waypoints.Add(position);
        }

        public void SetPreferredSpeed(float speed)
        {
            preferredSpeed = speed;
        }

        public void Stop()
        {
            waypoints.Clear();
            if (mover != null)
                mover.Stop();
        }

        internal void Tick(float dt)
        {
            Vector3 position = transform.position;
            if (dt <= 0f)
                return;
            actualVelocity = (position - lastPosition) / dt;
            lastPosition = position;
            if (waypoints.Count == 0 || mover == null)
                return;
            Vector3 to = waypoints[0] - position;
            to.y = 0f;
            float distance = to.magnitude;
            if (distance <= arrivalDistance)
            {
                waypoints.RemoveAt(0);
                if (waypoints.Count == 0)
                    mover.Stop();
                return;
            }
            float speed = preferredSpeed > 0f ? preferredSpeed : speeder != null ? speeder.walkSpeed : 3f;
            Vector3 direction = to / distance;
            mover.Rotate(direction, angularSpeed, dt);
            mover.Move(direction * Mathf.Min(speed, distance / dt), dt);
        }
    }
}

namespace Apex
{
    public static class UnitFacadeExtensions
    {
        static readonly Dictionary<GameObject, UnitFacade> facades = new Dictionary<GameObject, UnitFacade>(ReferenceEqualityComparer.Instance);

        static UnitFacadeExtensions()
        {
            Engine.FrameUpdate += Tick;
            Engine.Resetting += facades.Clear;
        }

        // One facade per unit, made by the scene's IUnitFacadeFactory if there is one.
        public static IUnitFacade GetUnitFacade(this Component unit, bool createIfMissing = true)
        {
            UnitFacade facade;
            if (facades.TryGetValue(unit.gameObject, out facade) || !createIfMissing)
                return facade;
            var factory = unit.GetComponent<IUnitFacadeFactory>() ?? Object.FindObjectsOfType<MonoBehaviour>().OfType<IUnitFacadeFactory>().FirstOrDefault();
            facade = (factory != null ? factory.CreateUnitFacade() as UnitFacade : null) ?? new UnitFacade();
            facade.Initialize(unit.gameObject);
            facades[unit.gameObject] = facade;
            return facade;
        }

        static void Tick()
        {
            foreach (var pair in facades.ToArray())
            {
                if (pair.Key == null)
                    facades.Remove(pair.Key);
                else if (pair.Key.activeInHierarchy)
                {
                    try
                    {
                        pair.Value.Tick(Time.deltaTime);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
