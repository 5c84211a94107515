/*
 * Drives the player car from the stage view's controls. SetButton takes the pedals, the gear lever
 * and the wheel; then every physics step reads the speed back from the rigidbody, changes it by
 * the gear (0 D, 1 N, 2 R, 3 P) and the pedal (0 coast, 1 accelerate, 2 brake), turns the car by
 * the wheel angle in proportion to the speed and sets the velocity along the car's forward. Solid
 * hits count as crashes; entering and leaving the active mission's parking area tells GameView.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private float _maxSpeed = 8.0f;
    private float _maxBackSpeed = 4.0f;
    private float _accel = 4.0f;
    private float _break = 12.0f;
    private float _coast = 2.0f;
    // Degrees of heading per unit driven with the wheel at full lock (540°).
    private float _turnRate = 12.0f;
    // Degrees per second the wheel springs back for each unit of speed.
    private float _handleReturn = 20.0f;

    private Rigidbody _rigidbody;
    private BreakAccelButton _btnBreakAccel;
    private GearButton _btnGear;
    private HandleButton _btnHand;
    private GameView _gameView;
    private Transform _missionObject;

    private float _speed;

    public void SetButton()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _btnBreakAccel = GameObject.Find("btnBreakAccel").GetComponent<BreakAccelButton>();
        _btnGear = GameObject.Find("btnGear").GetComponent<GearButton>();
        _btnHand = GameObject.Find("btnHand").GetComponent<HandleButton>();
        _gameView = MonoSingleton<UIManager>.Instance.GetView<GameView>();
        _missionObject = GameObject.Find("MissionObject").transform;
    }

    void FixedUpdate()
    {
        if (_btnGear == null)
            return;

        float dt = Time.deltaTime;

        // A velocity zeroed from outside (a crash) stops the car here.
        _speed = Vector3.Dot(_rigidbody.velocity, transform.forward);

        int gear = _btnGear.GetCursor();
        int pedal = _btnBreakAccel.GetCursor();

        if (gear == 3)
        {
            _speed = 0;
        }
        else if (pedal == 2)
        {
            _speed = Mathf.MoveTowards(_speed, 0, _break * dt);
        }
        else if (pedal == 1 && gear == 0)
        {
            _speed = Mathf.MoveTowards(_speed, _maxSpeed, _accel * dt);
        }
        else if (pedal == 1 && gear == 2)
        {
            _speed = Mathf.MoveTowards(_speed, -_maxBackSpeed, _accel * dt);
        }
        else
        {
            _speed = Mathf.MoveTowards(_speed, 0, _coast * dt);
        }

        // A wheel turned clockwise (a negative angle) turns right; backing up with the wheel turned
        // swings the nose the other way, as a real car does.
        transform.Rotate(0, -_btnHand.GetAngle() / 540.0f * _turnRate * _speed * dt, 0);
        _rigidbody.velocity = transform.forward * _speed;

        _btnHand.SetToZeroVelocity(Mathf.Abs(_speed) * _handleReturn);
    }

    void OnCollisionEnter(Collision collision)
    {
        _gameView.AddCrashCount(collision.contacts[0].point);
    }

    void OnTriggerEnter(Collider other)
    {
        if (IsParkingArea(other))
            _gameView.RefreshMission(true);
    }

    void OnTriggerExit(Collider other)
    {
        if (IsParkingArea(other))
            _gameView.RefreshMission(false);
    }

    // The parking area is the mission spot itself, a direct child of the MissionObject group; its
    // CrossObject mark (a child of the spot) clears the mission on its own.
    bool IsParkingArea(Collider other)
    {
        return _missionObject != null && other.transform.parent == _missionObject;
    }
}
