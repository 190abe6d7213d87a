/*
 * Moves to a target point at a given speed, or starts and stops movement using a vector of
 * per-axis speeds.
 */
using DRAVOLIA.Geometry;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.Machine {
    public interface IManualMovementService {
        void MoveTo(Vector3 targetPosition, Speed speed);
        void StartMovement(Vector3 speeds);
        void StopMovement();
    }
}
