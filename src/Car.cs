/*
 * Drives one vehicle along its Way's waypoint list and turns physics contacts into following,
 * stopping or crashing. StartMove must run first: it stores the three callbacks, makes the
 * collider a trigger and the body kinematic, and sets isStarted, without which Update does
 * nothing. Each physics step, FixedUpdate clears the obstacle flag, and the trigger callbacks that
 * follow may set it again with a speed cap. Update then ramps the speed toward that cap and moves
 * the car along the current segment. At a segment's end the next waypoint is chosen at random, and
 * an accident hands the body to physics and removes the car four seconds later.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class Car : MonoBehaviour {
    public Way way;
    public CarType type;
    private bool isStarted = false;

    private int curWaypoint;
    private int nextWaypoint;
    public float speed = 1;

    /// <summary>
    /// Unit vector of the current segment; oldDirection keeps the previous one so CheckWayPoint can
    /// tell a bend from a straight run.
    /// </summary>
    private Vector3 direction = new Vector3();
    private Vector3 oldDirection = new Vector3();
    private float curDistance;
    private float waypointDistance;
    void Start() {

    }

    /// <summary>
    /// Unity runs trigger callbacks after the physics step that follows FixedUpdate, so a car stays
    /// capped only while a contact keeps re-reporting it. Without a contact, obstacleSpeed falls
    /// back to the current speed, which is what a car behind reads as this car's speed.
    /// </summary>
    private void FixedUpdate() {
        isObstacle = false;
        obstacleSpeed = currentSpeed;
    }

    private void OnTriggerStay(Collider other) {
        CheckTrigger(other);
    }

    private void OnTriggerEnter(Collider other) {
        CheckTrigger(other);
    }

    private bool _isAccident;
    public bool isAccident {
        get { return _isAccident; }
    }

    private void CheckTrigger(Collider other) {

        // Any contact between a Car-tagged and a Tram-tagged object is an accident for this
        // object, whatever the lanes.
        if (gameObject.tag == "Car" && other.tag == "Tram" || gameObject.tag == "Tram" && other.tag == "Car") {
            if (!isAccident) {
                SetAccident();
            }
        }

        if (gameObject.tag == "Car" && other.tag == "Car") {
            if (!isAccident) {
                Car otherCar = other.GetComponent<Car>();
                // Two touching cars crash when the other is already wrecked or when they share no
                // lane, meaning different ways with at least one of them heading into a crossing.
                if (otherCar.isAccident || !isCarsOnLane(otherCar)) {
                    SetAccident();
                }

                // On a shared lane the contact is a queue: only the car farther from its next
                // waypoint slows, to 90% of the leader's published speed. For example, a leader at
                // 2 gives a cap of 1.8.
                if (isCarsOnLane(otherCar)) {
                    if (isCarAhead(otherCar)) {
                        isObstacle = true;
                        obstacleSpeed = otherCar.obstacleSpeed * 0.9f;
                    }

                }


            }

        }
        // Runs on every trigger contact, waypoint colliders included, so stop lines are detected
        // through the same callbacks.
        CheckStopLine(other);
    }


    private void CheckStopLine(Collider other) {
        if (!isAccident) {
            Waypoint nextWaypoint = GetNextWaypoint();
            Waypoint touchedWaypoint = other.gameObject.GetComponent<Waypoint>();
            // Stops only for a red stop line that is this car's own next waypoint, so a car
            // already past the line keeps going.
            if (touchedWaypoint != null && touchedWaypoint.type == WayPointType.STOP_LINE && !touchedWaypoint.trafficLight.allowed && touchedWaypoint == nextWaypoint) {
                isObstacle = true;
                obstacleSpeed = 0;
            }
        }
    }


    private bool isObstacle;
    public float obstacleSpeed;

    private Rigidbody _rigidbody;
    private BoxCollider _collider;
    private float currentSpeed;
    private float currentMaxSpeed;
    public GameObject accidentIcon;
    private GameObject wagon1;
    private GameObject wagon2;




    private float acceleration = 20;
    private Vector3 upward = new Vector3(0.0f, 1.0f, 0.0f);
    private Vector3 correctRotation = new Vector3(-90f, 0f, 0f);
    private float maxTurnAngle = 130;

    internal void SetWagons(GameObject wagon1, GameObject wagon2) {
        this.wagon1 = wagon1;
        this.wagon2 = wagon2;
    }

    public bool isCarOnCross {
        get { return GetNextWaypoint().type == WayPointType.CROSS; }
    }

    private bool isCarsOnLane(Car car) {
        return car.way == way || (!car.isCarOnCross && !isCarOnCross);
    }

    /// <summary>
    /// Both distances are measured to this car's next waypoint: this car 5 away and the other 2
    /// away means the other is ahead.
    /// </summary>
    private bool isCarAhead(Car car) {
        Vector3 nextPoint = GetNextWaypoint().transform.position;
        return DistanceToPoint(this, nextPoint) > car.DistanceToPoint(car, nextPoint);
    }

    private void Update() {
        if (isStarted && !isAccident) {
            if (isObstacle) {
                currentMaxSpeed = obstacleSpeed;
            } else {
                currentMaxSpeed = speed;
            }
            // Speed rises at acceleration per second but drops to a lower cap at once. With a cap
            // of 3 and frames of 0.02 s, speed gains 0.4 per frame and reaches 3 on the eighth
            // frame.
            if (currentSpeed < currentMaxSpeed) {
                currentSpeed = Math.Min(currentSpeed + acceleration * Time.deltaTime, currentMaxSpeed);
            }
            if (currentSpeed > currentMaxSpeed) {
                currentSpeed = currentMaxSpeed;
            }
            float delta = currentSpeed * Time.deltaTime;
            curDistance += delta;
            // The clamp keeps the curve parameter within 0..1, so the car lands exactly on the
            // waypoint before CheckWayPoint switches segments.
            if (curDistance > waypointDistance) {
                curDistance = waypointDistance;
            }

            float pointPosition = curDistance / waypointDistance;
            Vector3 newBezierPosition = Bezier(pointPosition);

            newBezierDirection = (newBezierPosition - transform.localPosition).normalized;
            transform.localPosition = newBezierPosition;

            float angle = Math.Abs(Vector3.Angle(lastDirection, newBezierDirection));
            // Turning is limited to maxTurnAngle degrees per second. A 90-degree gap at 0.02 s
            // gives 2.6/90, about 0.029 of the way, and a zero angle divides to infinity and is
            // capped at 1.
            float time = Math.Min((maxTurnAngle * Time.deltaTime) / angle, 1);
            // When stopped, the movement vector is zero, so rotation is frozen to keep the last
            // heading.
            if (currentSpeed != 0) {
                lastDirection = Vector3.Lerp(lastDirection, newBezierDirection, time);
                transform.rotation = Quaternion.LookRotation(lastDirection, upward);
                transform.Rotate(correctRotation);
            }

            CheckWayPoint();
        }

    }
    private Vector3 newBezierDirection;
    private Vector3 lastDirection;

    /// <summary>
    /// Turns the body solid and non-kinematic, starting it with the car's speed along the segment.
    /// Remove then runs four seconds later through Invoke.
    /// </summary>
    private void SetAccident() {
        GameObject instance = Instantiate(accidentIcon);
        instance.transform.parent = gameObject.transform;
        instance.transform.localPosition = new Vector3(0,0,0.1f);
        _rigidbody.isKinematic = false;
        _collider.isTrigger = false;
        _collider.size = new Vector3(_collider.size.x, _collider.size.y - 0.04f, _collider.size.z);
        _rigidbody.velocity = direction * currentSpeed;
        WagonsAccident();
        _isAccident = true;
        OnCarAccident(this);
        Invoke("Remove", 4f);
    }
    public delegate void CarDelegate(Car car);
    private CarDelegate OnCarAccident;
    private CarDelegate OnCarGoal;
    private CarDelegate OnCarRemove;

    /// <summary>
    /// The owner is notified before destruction so it drops this car from its list;
    /// Game.RemoveLevel depends on that.
    /// </summary>
    public void Remove() {
        OnCarRemove(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Expects way and speed already set, and SetWagons called first, because InitWagons reads the
    /// wagons.
    /// </summary>
    public void StartMove(CarDelegate onCarAccident, CarDelegate onCarGoal, CarDelegate onCarRemove) {
        OnCarAccident = onCarAccident;
        OnCarGoal = onCarGoal;
        OnCarRemove = onCarRemove;
        _collider = gameObject.GetComponent<BoxCollider>();
        _collider.size = new Vector3(_collider.size.x, _collider.size.y + 0.02f, _collider.size.z);
        _collider.isTrigger = true;
        _rigidbody = gameObject.GetComponent<Rigidbody>();
        _rigidbody.isKinematic = true;

        InitWagons();
        // Snaps to the first waypoint and picks the next. The first segment starts linear, and
        // lastDirection is still zero here anyway.
        SetCurrentWaypoint(0);
        transform.rotation = Quaternion.LookRotation(direction, upward);
        transform.Rotate(correctRotation);
        InitBezier(true);
        isStarted = true;
        isObstacle = false;
        currentSpeed = 0;
        currentMaxSpeed = speed;
        obstacleSpeed = currentSpeed;

    }

    /// <summary>
    /// With two wagons the collider is stretched: for a height of 1, the centre moves up 0.75 and
    /// the height becomes 2.3. Each wagon becomes a kinematic trigger offset along world z.
    /// </summary>
    private void InitWagons() {
        if (wagon1 != null && wagon2 != null) {
            _collider.center += new Vector3(0, _collider.size.y * 0.75f, 0);
            _collider.size = new Vector3(_collider.size.x, _collider.size.y * 2.3f, _collider.size.z);
        }
        if (wagon1 != null) {
            wagon1.GetComponent<BoxCollider>().isTrigger = true;
            wagon1.GetComponent<Rigidbody>().isKinematic = true;
            wagon1.transform.position = gameObject.transform.position + new Vector3(0, 0, -wagon1.GetComponent<BoxCollider>().size.y * 200);
        }
        if (wagon2 != null) {
            wagon2.GetComponent<BoxCollider>().isTrigger = true;
            wagon2.GetComponent<Rigidbody>().isKinematic = true;
            wagon2.transform.position = gameObject.transform.position + new Vector3(0, 0, -wagon1.GetComponent<BoxCollider>().size.y * 400);
        }
    }

    private void WagonsAccident() {
        if (wagon1 != null && wagon2 != null) {
            // Reverses InitWagons in the opposite order. Dividing first restores the original
            // height, so the centre shift uses the same value: 2.3 back to 1, and the centre back
            // down 0.75.
            _collider.size = new Vector3(_collider.size.x, _collider.size.y / 2.3f, _collider.size.z);
            _collider.center -= new Vector3(0, _collider.size.y * 0.75f, 0);
        }
        if (wagon1 != null) {
            wagon1.GetComponent<BoxCollider>().isTrigger = false;
            wagon1.GetComponent<Rigidbody>().isKinematic = false;
            wagon1.GetComponent<Rigidbody>().velocity = direction * currentSpeed;
        }
        if (wagon2 != null) {
            wagon2.GetComponent<BoxCollider>().isTrigger = false;
            wagon2.GetComponent<Rigidbody>().isKinematic = false;
            wagon2.GetComponent<Rigidbody>().velocity = direction * currentSpeed;
        }
    }



    private Vector3 p0;
    private Vector3 p1;
    private Vector3 p2;
    private bool linear;

    /// <summary>
    /// The handle sits half the segment length from the start along the current heading, so a
    /// curved segment leaves the waypoint tangent to the car's heading.
    /// </summary>
    private void InitBezier(bool isLinear) {
        p0 = way.waypoints[curWaypoint].transform.position;
        p2 = way.waypoints[nextWaypoint].transform.position;
        float p2p0 = (p2 - p0).magnitude / 2;
        linear = isLinear;
        p1 = p0 + lastDirection.normalized * p2p0;

    }

    private Vector3 Bezier(float t) {
        if (linear) {
            return (1 - t) * p0 + t * p2;
        }
        // Quadratic Bezier: at t 0.5 the point is a quarter of p0, half of p1 and a quarter of p2.
        return p0 * ((1 - t) * (1 - t)) + p1 * (2 * t * (1 - t)) + p2 * (t * t);
    }

    private void CheckWayPoint() {
        if (curDistance >= waypointDistance) {
            SetCurrentWaypoint(nextWaypoint);
            // Segments turning less than 5 degrees from the previous one are driven as straight
            // lines.
            InitBezier(Math.Abs(Vector3.Angle(direction, oldDirection)) < 5);


        }
    }

    public Waypoint GetNextWaypoint() {
        return way.waypoints[nextWaypoint];
    }


    /// <summary>
    /// Waypoint types act on arrival: GOAL reports to the owner and FINAL removes the car. Unity
    /// defers the destruction to the end of the frame, so the rest of this method still runs.
    /// </summary>
    private void SetCurrentWaypoint(int index) {
        curWaypoint = index;
        transform.localPosition = way.waypoints[curWaypoint].transform.position;
        if (way.waypoints[curWaypoint].type == WayPointType.GOAL) {
            OnCarGoal(this);
        }
        if (way.waypoints[curWaypoint].type == WayPointType.FINAL) {
            Remove();
        }
        switch (GetNextDirectionOrTurn()) {
            case 0:
                // At the last waypoint, the straight choice keeps the car on the same point.
                if ((index + 1) < way.waypoints.Count) {
                    nextWaypoint = index + 1;
                } else {
                    nextWaypoint = index;
                }
                break;
            case -1:
                // Turn targets are looked up by position in this way's list, so turn waypoints
                // must belong to that list.
                nextWaypoint = way.waypoints.IndexOf(way.waypoints[curWaypoint].leftTurn);
                break;
            case 1:
                nextWaypoint = way.waypoints.IndexOf(way.waypoints[curWaypoint].rightTurn);
                break;
        }
        CalcDirection();
    }

    /// <summary>
    /// Straight is always an option and each existing turn adds one, picked with equal odds; with
    /// both turns present, each has one chance in three.
    /// </summary>
    private int GetNextDirectionOrTurn() {
        List<int> choice = new List<int>();
        choice.Add(0);
        if (way.waypoints[curWaypoint].leftTurn != null) {
            choice.Add(-1);
        }
        if (way.waypoints[curWaypoint].rightTurn != null) {
            choice.Add(1);
        }
        return choice[UnityEngine.Random.Range(0, choice.Count)];
    }

    private float DistanceToNext() {
        return (way.waypoints[nextWaypoint].transform.position - transform.position).magnitude;
    }

    private float DistanceToPoint(Car car, Vector3 point) {
        return (point - car.transform.position).magnitude;
    }

    /// <summary>
    /// The old direction is saved before being overwritten for the bend test, and the distance
    /// restarts at zero for the new segment.
    /// </summary>
    private void CalcDirection() {
        oldDirection = direction;

        direction = (way.waypoints[nextWaypoint].transform.position - way.waypoints[curWaypoint].transform.position).normalized;
        waypointDistance = (way.waypoints[nextWaypoint].transform.position - way.waypoints[curWaypoint].transform.position).magnitude;
        curDistance = 0;
    }
}
