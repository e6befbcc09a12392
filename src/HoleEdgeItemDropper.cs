/*
 * Records the player's recent grounded positions and derives a spot to place items near them.
 * While the player is alive, grounded and sampling is enabled, Update pushes the position into a
 * fixed-size circular buffer every samplingRate seconds. GetItemDropPosition reads the buffer,
 * steps further out horizontally and snaps the point to the ground layer. OnResurrect re-enables
 * sampling and refills the buffer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class HoleEdgeItemDropper : MonoBehaviour
{
    float timeLeft;
    Player player;
    CharacterController playerControl;
    public bool DropOnEdge = false;
    [SerializeField] int bufferSize = 5;
    [SerializeField] float samplingRate = 0.1f;
    [SerializeField] float fallingThreshold = -0.1f;
    public bool SamplingEnabled = true;
    CircularBuffer<Vector3> buffer;
     
    public IEnumerable<Vector3> LastPositions
    {
        get { return buffer; }
    }

    void InitBuffer()
    {
        // Fills every slot with the current position so reads before any sampling still return a
        // real position.
        for (int i = 0; i < buffer.Size; i++)
            buffer.Push(transform.position);
    }

    public void Start()
    {
        buffer = new CircularBuffer<Vector3>(bufferSize);
        playerControl = GetComponent<CharacterController>();
        player = GetComponent<Player>();
        SamplingEnabled = true;
        InitBuffer();
    }

    public void Update()
    {
        if (player.isDead)
            return;

        if (timeLeft <= 0)
        {
            if (playerControl.isGrounded && SamplingEnabled)
            {
                buffer.Push(transform.position);
            }
            timeLeft = samplingRate;
        }
        else
        {
            timeLeft -= Time.deltaTime;
        }
    }

    Vector3 PlacePointAboveTerrain(Vector3 point)
    {
        // Casts down from 100 units above over 500 units, so ground up to 400 units below the
        // point is found.
        Vector3 origin = point.WithY(point.y + 100);

        RaycastHit hit;
        Physics.Raycast(origin, Vector3.down, out hit, 500, 1 << LayerMask.NameToLayer("Ground"));

        var result = hit.point;
        result.y += 1;
        return result;
    }

    public Vector3 GetItemDropPosition()
    {
        var itemDropPoint = buffer[1];
        // Horizontal direction from the player to the stored point; adding 2.5 of it moves the
        // point 2.5 units further from the player.
        var vectorTowardsPlayer = itemDropPoint.WithY(0) - transform.position.WithY(0);
        vectorTowardsPlayer.Normalize();
        itemDropPoint = itemDropPoint + 2.5f * vectorTowardsPlayer;
        return PlacePointAboveTerrain(itemDropPoint);
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        int i = 0;
        if (buffer == null)
            return;

        foreach (var pos in buffer)
        {
            // Index 1 is drawn magenta because GetItemDropPosition reads that slot.
            if (i == 1)
                Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(pos, 0.1f);

            if (i == 1)
                Gizmos.color = Color.cyan;
            i++;
        }
    }

    public void OnResurrect() {
        DropOnEdge = false;
        SamplingEnabled = true;
        InitBuffer();
    }
}
