/*
 * Drives crawling each frame unless time is paused or the player can't move. An overlap sphere on
 * layer 17 finds the crawl space and sets CanCrawl. Approaching its X range from outside, pressing
 * toward it while facing it, runs walktocrawling, then walktocrawlendpose, then crawling or
 * crawlingidle. Leaving near an edge runs crawltowalk, then crawltowalkend, then idle. The shared
 * passTime and nextActionTime deadlines, taken from animation lengths and EndPoseTime, time these
 * steps. Crawl does the horizontal movement, which a layer 13 raycast can block.
 */
using UnityEngine;



public class PlayerCrawling : MonoBehaviour {

    public float CrawlSpeed = 2f;
    public float WalkToCrawlOffset = 1.0f;
    public float CrawlToWalkOffset = 0.5f;
    public float CrawlToWalkXOffset = 1.0f;
    public float CrawlToWalkYOffset = -0.85f;

    public bool CanCrawl;

    public float EndPoseTime = 0.1f;

    PlayerMovement movement;
    PlayerClimbing climbing;
    PlayerAnimation anim;

    /// <summary>
    /// A deadline shared by both transitions: it holds the end of the walk-to-crawl animation, and
    /// later the end of each crawl-to-walk step.
    /// </summary>
    float passTime;
    float nextActionTime;
    /// <summary>
    /// X when crawling began. The crawl position is this value plus or minus WalkToCrawlOffset, not
    /// the X at the moment the animation ends.
    /// </summary>
    float beginX;

    public GameObject CrawlSpace;

	// Use this for initialization
	void Start () {
        movement = GetComponent<PlayerMovement>();
        climbing = GetComponent<PlayerClimbing>();
        anim = GetComponent<PlayerAnimation>();


	}
	
	// Update is called once per frame
	void Update () {

        if (Game.IsTimePaused())
            return;

        if (!movement.CanMove)
            return;

        // Searches layer 17 with a sphere of radius 1 centred one unit above the feet. Only the
        // first overlap counts, and CrawlSpace is cleared whenever nothing is found.
        int findmask = (1 << 17);
        Collider[] objects = Physics.OverlapSphere(transform.position + new Vector3(0, 1, 0), 1f, findmask);

        if (objects.Length > 0) {
            CrawlSpace = objects[0].gameObject;
            CanCrawl = true;
        }
        else {
            CrawlSpace = null;
            CanCrawl = false;
        }

        Vector2 axis = movement.return_axis();

        if (CanCrawl) {
            if ((movement.currentState == PlayerEnums.PlayerState.idle)
                || (movement.currentState == PlayerEnums.PlayerState.walking)) {
                if (Mathf.Abs(axis.x) > 0.0f) {                

                    if (movement.currentState == PlayerEnums.PlayerState.ladder
                        || movement.currentState == PlayerEnums.PlayerState.ladderidle) {
                        climbing.GetOffLadder();
                    }

                    // The crawl space's X range comes from its collider bounds centre plus or
                    // minus the extents.
                    float xmin = CrawlSpace.collider.bounds.center.x - CrawlSpace.collider.bounds.extents.x;
                    float xmax = CrawlSpace.collider.bounds.center.x + CrawlSpace.collider.bounds.extents.x;

                    Vector3 forward = transform.TransformDirection(new Vector3(1, 0, 0));
                    Vector3 toOther = (CrawlSpace.transform.position - transform.position);
                    toOther.Normalize();
                    // toOther includes height, so vertical offset lowers the dot product. A crawl
                    // space 3 units right and 1 up gives about 0.949, which passes. One unit right
                    // and 1 up gives about 0.707, which fails.
                    bool PLayerIsFacingCrawlSpace = Vector3.Dot(forward, toOther) > 0.9f;

                    // Entry needs the player outside the range on one side, pushing inward and
                    // facing the space. The deadline is the full WalkToCrawl animation length.
                    if (transform.position.x < xmin && axis.x > 0.0f && PLayerIsFacingCrawlSpace) {
                        TweenEngine.StopTweensFor(gameObject);
                        movement.WeaponEnabled(false);
                        passTime = Time.time + anim.theAnim[anim.anims.WalkToCrawl.name].length;

                        beginX = transform.position.x;

                        movement.ChangeState(PlayerEnums.PlayerState.walktocrawling);
                    }
                    // Mirror case for entering from the right edge while pressing left.
                    if (transform.position.x > xmax && axis.x < 0.0f && PLayerIsFacingCrawlSpace) {

                        TweenEngine.StopTweensFor(gameObject);
                        movement.WeaponEnabled(false);
                        passTime = Time.time + anim.theAnim[anim.anims.WalkToCrawl.name].length;

                        beginX = transform.position.x;
                        movement.ChangeState(PlayerEnums.PlayerState.walktocrawling);
                    }
                }
            }
        }

        // When the animation ends, the player snaps into the space: X moves WalkToCrawlOffset
        // inward from beginX, chosen by the side the player is still on, and Y goes to the bottom
        // of the crawl space collider. For example, with beginX 4, xmin 5 and an offset of 1, X
        // becomes 5.
        if (movement.currentState == PlayerEnums.PlayerState.walktocrawling) {
            if (Time.time > passTime) {
                float xOffset = 0;
                float xmin = CrawlSpace.collider.bounds.center.x - CrawlSpace.collider.bounds.extents.x;
                float xmax = CrawlSpace.collider.bounds.center.x + CrawlSpace.collider.bounds.extents.x;
                if (transform.position.x < xmin) {
                    xOffset = WalkToCrawlOffset;
                }
                if (transform.position.x > xmax) {
                    xOffset = -WalkToCrawlOffset;
                }

                transform.position = new Vector3(beginX + xOffset, CrawlSpace.transform.position.y - CrawlSpace.collider.bounds.extents.y, transform.position.z);

                // A short hold in the end pose before crawling.
                nextActionTime = Time.time + EndPoseTime;
                movement.ChangeState(PlayerEnums.PlayerState.walktocrawlendpose);
            }
        }

        if (movement.currentState == PlayerEnums.PlayerState.walktocrawlendpose) {
            if (Time.time > nextActionTime)
            {
                movement.ChangeState(PlayerEnums.PlayerState.crawling);
            }
        }

        if (movement.currentState == PlayerEnums.PlayerState.crawling) {

            // Near-zero input switches to crawlingidle, but the rest of this block still runs in
            // the same frame.
            if (Mathf.Abs(axis.x) < 0.01f) {
                movement.ChangeState(PlayerEnums.PlayerState.crawlingidle);
            }

            // If the crawl space is lost while crawling, the player drops straight to idle with
            // the weapon back, with no exit animation.
            if (CanCrawl) {

                float xmin = CrawlSpace.collider.bounds.center.x - CrawlSpace.collider.bounds.extents.x;
                float xmax = CrawlSpace.collider.bounds.center.x + CrawlSpace.collider.bounds.extents.x;
                // The player exits when within CrawlToWalkOffset of an edge and pushing outward.
                // The first deadline is the CrawlToWalk length minus 0.2. crawltowalkend then
                // waits the remaining 0.2, so the two together last the full animation.
                if (transform.position.x < xmin + CrawlToWalkOffset && axis.x < 0.0f) {
                    passTime = Time.time + anim.theAnim[anim.anims.CrawlToWalk.name].length - 0.2f;
                    movement.ChangeState(PlayerEnums.PlayerState.crawltowalk);
                    // Moves the player outward by CrawlToWalkXOffset and by CrawlToWalkYOffset
                    // vertically, and sets Z to 0. Crawl still runs after this in the same frame.
                    transform.position = new Vector3(transform.position.x - CrawlToWalkXOffset, transform.position.y + CrawlToWalkYOffset, 0.0f);
                }
                if (transform.position.x > xmax - CrawlToWalkOffset && axis.x > 0.0f) {
                    passTime = Time.time + anim.theAnim[anim.anims.CrawlToWalk.name].length - 0.2f;
                    movement.ChangeState(PlayerEnums.PlayerState.crawltowalk);
                    transform.position = new Vector3(transform.position.x + CrawlToWalkXOffset, transform.position.y + CrawlToWalkYOffset, 0.0f);
                }


                Crawl();
            }
            else
            {
                movement.ChangeState(PlayerEnums.PlayerState.idle);
                movement.WeaponEnabled(true);
            }
        }

        if (movement.currentState == PlayerEnums.PlayerState.crawltowalk) {
            if (Time.time > passTime) {
                passTime = Time.time + 0.2f;
                movement.ChangeState(PlayerEnums.PlayerState.crawltowalkend);
            }

        }

        // Sets lastOrientation from the forward X, truncated to int. It gives 1 or −1 when facing
        // 0 or 180, but a turn still in progress, for example 0.7, gives 0.
        if (movement.currentState == PlayerEnums.PlayerState.crawltowalkend) {
            if (Time.time > passTime) {
                Vector3 forward = transform.TransformDirection(new Vector3(1, 0, 0));
                PlayerMovement.lastOrientation = (int)forward.x;
                movement.WeaponEnabled(true);
                movement.ChangeState(PlayerEnums.PlayerState.idle);
            }
        }


        // Any horizontal input above 0.01 resumes crawling from idle.
        if (movement.currentState == PlayerEnums.PlayerState.crawlingidle) {
            if (Mathf.Abs(axis.x) > 0.01f) {
                movement.ChangeState(PlayerEnums.PlayerState.crawling);
            }
        }
	}

    /// <summary>
    /// Right input starts a rotate to 0 only when not already there. Left input starts a rotate to
    /// 180 on every frame it is held.
    /// </summary>
    public void Crawl() {
        int findmask = (1 << 13);
        Vector2 axis = movement.return_axis();
        if (axis.x > 0.01f) {
            if (transform.rotation.eulerAngles != new Vector3(0, 0, 0))
            {
                iTween.RotateTo(gameObject, new Vector3(0, 0, 0), movement.turnSpeed);
            }
        }
        if (axis.x < -0.01f) {
            iTween.RotateTo(gameObject, new Vector3(0, 180, 0), movement.turnSpeed);
        }
        // Each direction casts a ray of length 1, 0.2 above the feet, against layer 13. The player
        // moves only if it hits nothing, by axis times CrawlSpeed times delta time. For example, 1
        // × 2 × 0.02 gives 0.04. Green and red debug rays show a clear or blocked path.
        if (axis.x > 0.0f) {
            //Collisions

            if (!Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), new Vector3(1, 0, 0), 1f, findmask)) {
                Debug.DrawRay(transform.position + new Vector3(0, 0.2f, 0), new Vector3(1, 0, 0), Color.green);
                transform.position += new Vector3(axis.x * CrawlSpeed * Time.deltaTime, 0, 0);
            }
            else {
                Debug.DrawRay(transform.position + new Vector3(0, 0.2f, 0), new Vector3(1, 0, 0), Color.red);

            }



        }
        if (axis.x < 0.0f) {
            if (!Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), new Vector3(-1, 0, 0), 1f, findmask)) {
                Debug.DrawRay(transform.position + new Vector3(0, 0.2f, 0), new Vector3(-1, 0, 0), Color.green);
                transform.position += new Vector3(axis.x * CrawlSpeed * Time.deltaTime, 0, 0);
            }
            else {
                Debug.DrawRay(transform.position + new Vector3(0, 0.2f, 0), new Vector3(-1, 0, 0), Color.red);
            }
        }
    }


}
