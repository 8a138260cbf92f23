/*
 * Marks a point on a route with a type and optional left and right turn targets. Init hides the
 * point's mesh and enables its collider only on STOP_LINE points. On those points it also spawns
 * the traffic light prefab, if one is set, seven units above the point and keeps the prefab's
 * TrafficLight component.
 */
using UnityEngine;

public enum WayPointType { START, STOP_LINE, NORMAL, GOAL, FINAL, CROSS }
public class Waypoint : MonoBehaviour {
    public WayPointType type = WayPointType.NORMAL;
    public GameObject trafficLightPrefab;
    public TrafficLight trafficLight;
    public Waypoint leftTurn;
    public Waypoint rightTurn;
    Collider _collider;

    void Start () {
	    
	}

    public void Init()
    {
        // Init expects a Collider on this object and a MeshRenderer on it or on a child;
        // GetComponentInChildren also searches this object itself.
        _collider = GetComponent<Collider>();
        GetComponentInChildren<MeshRenderer>().enabled = false;
        if (type == WayPointType.STOP_LINE)
        {
            _collider.enabled = true;
            if (trafficLightPrefab != null)
            {
                GameObject g = Instantiate(trafficLightPrefab);
                g.transform.position = this.gameObject.transform.position + new Vector3(0, 7, 0);
                trafficLight = g.GetComponent<TrafficLight>();
            }
        }
        else
        {
            _collider.enabled = false;
        }
    }

    void Update()
    {
    }
}
