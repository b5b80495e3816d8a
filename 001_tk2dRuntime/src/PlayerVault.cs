/*
 * Watches for a layer 11 obstacle ahead at VaultHeight. When one is seen during walking or
 * running, switches the movement component to vaulting. It then moves the transform directly
 * toward a point two VaultDistances from where the obstacle was seen, and returns to idle on
 * arrival.
 */
using UnityEngine;

public class PlayerVault : MonoBehaviour
{
    private int layerMask;

    public float VaultHeight = .9f;
    public float VaultDistance = 1f;
    public float VaultSpeed = 2f;

    private PlayerMovement movement;

    private Vector3 startVaultPosition;
    private Vector3 endVaultPosition;

    private void Start()
    {
        layerMask = 1 << 11;
        movement = GetComponent<PlayerMovement>();
    }

    private void Update()
    {
        if (!movement.CanMove) { return; }

        // Local +X, so the ray follows the facing that PlayerMovement sets by rotating 180 degrees
        // around Y.
        Vector3 fwd = transform.TransformDirection(new Vector3(1, 0, 0));
        RaycastHit hit;
        Ray vaultRay = new Ray(transform.position + new Vector3(0, VaultHeight, 0), fwd);
        Debug.DrawRay(vaultRay.origin, vaultRay.direction, Color.red);
        if (Physics.Raycast(vaultRay, out hit, VaultDistance, layerMask))
        {
            if (movement.currentState == PlayerEnums.PlayerState.walking || movement.currentState == PlayerEnums.PlayerState.running)
            {
                movement.ChangeState(PlayerEnums.PlayerState.vaulting);
            }
            startVaultPosition = transform.position;
            endVaultPosition = startVaultPosition + fwd * VaultDistance * 2;
        }

        if (movement.currentState == PlayerEnums.PlayerState.vaulting)
        {
            Vector3 vaultDirection = endVaultPosition - startVaultPosition;
            // Each frame adds the whole start-to-end vector times VaultSpeed times frame time, so
            // a crossing takes about 1/VaultSpeed seconds, which is 0.5 s at the default.
            transform.position += vaultDirection * VaultSpeed * Time.deltaTime;
            if ((transform.position - endVaultPosition).magnitude < 0.1f)
            {
                movement.ChangeState(PlayerEnums.PlayerState.idle);
            }
        }
    }
}
