/*
 * Holds fixed upward camera offsets: 25 units over the board and 10 over a piece.
 */
using UnityEngine;

public class GameManager2Constants : MonoBehaviour
{
    public static readonly Vector3 _rollCameraOffsetFromBoard = new Vector3(0f, 25f, 0f);
    public static readonly Vector3 _cameraOffsetFromPiece = new Vector3(0f, 10f, 0f);
}
