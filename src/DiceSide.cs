using UnityEngine;

public class DiceSide : MonoBehaviour
{
    [SerializeField] private int side;

    public int GetSide()
    {
        return side;
    }
}
