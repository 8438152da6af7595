using FishNet.Object;
using UnityEngine;

public class Dice : NetworkBehaviour
{
    private new Rigidbody rigidbody;

    // Initial configurations:
    Vector3 defaultRollOffset = new Vector3(0f, 10f, 0f);
    float rollLinearForceFloat = 5f;
    float defaultRayHeight = 3f;

    public override void OnStartClient()
    {
        base.OnStartClient();
        // The Rigidbody is cached before the ownership check, so every client has it. Only the
        // owner keeps the component enabled.
        rigidbody = GetComponent<Rigidbody>();

        if (!base.IsOwner)
        {
            enabled = false;
            return;
        }
    }

    // Utility Randomness Functions:
    float RandomAbs(float num = 1f)
    {
        // The int overload excludes the maximum, so this returns 1 or 2 and the sign flips half
        // the time.
        if (UnityEngine.Random.Range(1, 3) == 1)
            return num;
        else
            return -num;
    }
    
    Vector3 V3RandomAbs(Vector3 v)
    {
        return new Vector3(RandomAbs(v.x),RandomAbs(v.y),RandomAbs(v.z));
    }

    // Rolling Functions:
    public void Roll(Vector2 xzOffset, float force)
    {
        // Move the dice to appropriate position above plane with minor random offset:
        Vector3 rollPos = GameManager2.BoardPlane.transform.position + defaultRollOffset;
        rollPos.x += xzOffset.x;
        rollPos.z += xzOffset.y;
        transform.position = rollPos;

        // Generate and apply direction for force to come from:
        var normalDir = (transform.position - GameManager2.BoardPlane.transform.position).normalized;

        // The int Range gives 5..9, so this factor is 0.05..0.09.
        float randomSmallF = UnityEngine.Random.Range(5, 10);
        randomSmallF *= .01f;
        Vector3 linearForce = normalDir * rollLinearForceFloat * force * randomSmallF;

        // Apply randomness {
        linearForce.x = RandomAbs(linearForce.x * (UnityEngine.Random.Range(2, 4) * 0.1f));
        // normalDir points up from the plane, so y is flipped to drive the die downward, scaled by
        // 0.8 or 0.9.
        linearForce.y = -linearForce.y * (UnityEngine.Random.Range(8, 10) * 0.1f);
        // Keeps the downward speed between 5 and 47, e.g. -3 becomes -5, while the sign stays
        // negative.
        linearForce.y = -Mathf.Clamp(-linearForce.y, 5, 47); //Increases speed if y is midway, sometimes dice rolls go really slow
        linearForce.z = RandomAbs(linearForce.z * (UnityEngine.Random.Range(2, 4) * 0.1f));
        Debug.Log(linearForce.y);
        // }

        rigidbody.AddForceAtPosition(linearForce, transform.position + new Vector3(0, 5, 0), ForceMode.Impulse);
    }

    // Accessor Functions:
    // Checks for collision with invisible planes marking positions for dice sides, returns the side number if found:
    public int GetTopSideNumber()
    {
        Vector3 rayDefaultDir = new Vector3(0, defaultRayHeight, 0);
        // The ray starts 3 above the die and runs 5 units down, reaching 2 below its centre. The
        // mask limits hits to the side markers.
        if (Physics.Raycast(transform.position + rayDefaultDir, -rayDefaultDir, out RaycastHit raycastHit, rayDefaultDir.magnitude + 2, DiceScript.DiceLayerMask))
        {
            if (raycastHit.collider.TryGetComponent<DiceSide>(out DiceSide script))
            {
                return script.GetSide();
            }
            else
            {
                Debug.Log("Dice side could not be found. Found " + raycastHit.collider.name);
            }
        }
        else
        {
            Debug.Log("Dice side could not be found. Found nothing");
        }

        // If no side is read, a random face 1..6 is returned so callers always get a valid value.
        return UnityEngine.Random.Range(1, 7);
    }
}
