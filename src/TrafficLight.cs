/*
 * Switches a traffic light between allowed and stopped when it is clicked, and plays the switch
 * sound. The light shows its first child (red) when stopped and its second child (green) when
 * allowed. Every set of allowed refreshes which child is active.
 */
using UnityEngine;
using System.Xml.Serialization;
using LANRIDOR;

public class TrafficLight : MonoBehaviour
{
    GameObject red;
    GameObject green;
    bool _allowed = true;
    public bool allowed
    {
        get { return _allowed; }
        set 
        { 
            _allowed = value;
            Refresh();
        }
    }

    public void SwitchState()
    {
        GameManager.Instance.switchSound.Play();
        allowed = !allowed;
    }

    void Start()
    {
        red = transform.GetChild(0).gameObject;
        green = transform.GetChild(1).gameObject;
        Refresh();
    }
    void OnMouseDown()
    {
        SwitchState();
    }
    /// <summary>
    /// The null checks cover sets of allowed that happen before Start has found the children.
    /// </summary>
    void Refresh()
    {
        if (red != null)
        {
            red.SetActive(!_allowed);
        }
        if (green != null)
        {
            green.SetActive(_allowed);
        }
    }
    void Update()
    {
    }
}
