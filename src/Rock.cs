/*
 * Makes a rock that is pushed in one direction and then falls under physics. Contact damage comes
 * from SceneHarmfulObject.
 */
using UnityEngine;

public class Rock : SceneHarmfulObject
{
    public enum Direction
    {
        Nothing = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4,
        Forward = 5,
        Back = 6,
    }
    [SerializeField]
    private Direction direction;
    [SerializeField]
    private Rigidbody curRigidbody;
    [SerializeField]
    private float force;

    /// <summary>
    /// Only stores the direction and force; Fire must follow to launch the rock.
    /// </summary>
    public void Build(Direction _direction,float _force)
    {
        direction = _direction;
        force = _force;
    }

    public void Fire()
    {
        Vector3 impulse = Vector3.zero;
        // Directions are world axes. Nothing leaves the impulse at zero, so the rock just drops.
        switch (direction)
        {
            case Direction.Up:
                impulse = Vector3.up * force;
                break;
            case Direction.Down:
                impulse = Vector3.down * force;
                break;
            case Direction.Left:
                impulse = Vector3.left * force;
                break;
            case Direction.Right:
                impulse = Vector3.right * force;
                break;
            case Direction.Forward:
                impulse = Vector3.forward * force;
                break;
            case Direction.Back:
                impulse = Vector3.back * force;
                break;
        }
        // The body is switched from kinematic to dynamic before the impulse, so it reacts to the
        // push and to gravity.
        curRigidbody.useGravity = true;
        curRigidbody.isKinematic = false;
        curRigidbody.AddForce(impulse, ForceMode.Impulse);
    }
}
