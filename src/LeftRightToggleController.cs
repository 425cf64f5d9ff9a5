/*
 * Keeps two ToggleController buttons mutually exclusive and reports the chosen side through
 * OnChangeState. Awake applies the serialized starting side. OnClickToggle maps the clicked object
 * to a side and passes it through the same onChangeState. That method switches the chosen toggle
 * on and disables its collider, so only the other toggle can be clicked.
 */
using UnityEngine;
using System;

public class LeftRightToggleController : MonoBehaviour
{
    [SerializeField]
    private ToggleController left;
    [SerializeField]
    private ToggleController right;
    [SerializeField]
    private LeftRightToggleType type;

    /// <summary>
    /// Invoked after every state change, including the one from Awake if a handler is already
    /// assigned.
    /// </summary>
    public Action<LeftRightToggleType> OnChangeState;

    // Use this for initialization
    public void Awake()
    {
        onChangeState(this.type);
    }

    private void OnClickToggle(GameObject sender)
    {
        var toggle = sender.GetComponent<ToggleController>();
        // Clicks from any other object are ignored.
        if (toggle == this.left)
        {
            this.onChangeState(LeftRightToggleType.Left);
        }
        else if (toggle == this.right)
        {
            this.onChangeState(LeftRightToggleType.Right);
        }
    }

    /// <summary>
    /// Any value other than Left is treated as Right.
    /// </summary>
    private void onChangeState(LeftRightToggleType type)
    {
        // Left
        if (type == LeftRightToggleType.Left)
        {
            this.left.ChangeToggleState(true);
            this.left.GetComponent<Collider>().enabled = false;

            this.right.ChangeToggleState(false);
            this.right.GetComponent<Collider>().enabled = true;
        }
        // Right
        else
        {
            this.left.ChangeToggleState(false);
            this.left.GetComponent<Collider>().enabled = true;

            this.right.ChangeToggleState(true);
            this.right.GetComponent<Collider>().enabled = false;
        }
        this.type = type;

        if (this.OnChangeState != null)
        {
            this.OnChangeState(type);
        }
    }
}
