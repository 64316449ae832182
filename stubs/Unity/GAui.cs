// Stand-in for the GAui UI animation asset: MoveIn shows the element, MoveOut hides it.
using UnityEngine;

public class GAui : MonoBehaviour
{
    public void MoveIn() { gameObject.SetActive(true); }

    public void MoveOut() { gameObject.SetActive(false); }
}
