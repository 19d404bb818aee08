/*
 * Snaps a sprite to the asset pixel grid only while it is drawn. OnWillRenderObject moves the
 * transform to a rounded position when the current camera has a PixelPerfectCamera with retroSnap
 * on, and OnRenderObject puts the saved position back, so other code keeps the unrounded position.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class PixelSnap : MonoBehaviour {

    Sprite sprite;
    Vector3 actualPosition;
    /// <summary>
    /// Set only when a snap happened, so OnRenderObject restores nothing on frames that skipped
    /// snapping.
    /// </summary>
    bool shouldRestorePosition = false;


    void Start() {
        // get sprite for pixel size offset
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (renderer != null) {
            // Cached once in Start, so a sprite swapped in later keeps the old pivot here.
            sprite = renderer.sprite;
        } else {
            sprite = null;
        }
    }


    void OnWillRenderObject() {
        // perform pixel snap when rendered
        Camera current = Camera.current;

        if (!current) {
            return;
        }

        PixelPerfectCamera pixc = current.GetComponent<PixelPerfectCamera>();
        bool retro = pixc == null ? false : pixc.retroSnap;

        if (!retro) {
            return;
        }

        shouldRestorePosition = true;

        actualPosition = transform.position;

        // Screen pixels per world unit for an orthographic camera, e.g. 600 pixels high with
        // orthographicSize 5 gives 60.
        float unitsToPixels = current.pixelHeight / (2 * current.orthographicSize);

        float invUnitsToPixels = 1 / unitsToPixels;

        Vector2 camPos = current.transform.position.xy();
        Vector2 gameObjectPos = actualPosition.xy();

        // find unit position relative to camera
        Vector2 relative = gameObjectPos - camPos;

        // determine camera offset
        Vector2 cameraOffset = new Vector2(0, 0);

        // With an odd pixel width or height the camera centre falls mid-pixel, so a half-pixel
        // offset is used.
        cameraOffset.x = current.pixelWidth % 2 != 0 ? 0.5f : 0;
        cameraOffset.y = current.pixelHeight % 2 != 0 ? 0.5f : 0;

        // determine sprite offset
        Vector2 spriteOffset = new Vector2(0, 0);

        Vector2 spriteOffsetFine = new Vector2(0, 0);

        if (sprite != null) {
            Vector2 sp = sprite.pivot;
            // Keeps only the fractional part of the pivot, e.g. a pivot of (8.5, 8) gives (0.5,
            // 0), so the grid shifts by that fraction.
            sp = sp - new Vector2(Mathf.Floor(sprite.pivot.x),
                                  Mathf.Floor(sprite.pivot.y));

            if (retro) {
                spriteOffsetFine = sp;
            } else {
                float invRZ = unitsToPixels / sprite.pixelsPerUnit;

                // scale to ppu
                sp = sp * invRZ;

                spriteOffsetFine = sp - new Vector2(Mathf.Floor(sp.x),
                                                    Mathf.Floor(sp.y));

                spriteOffset = sp - spriteOffsetFine;
            }
        }

        // align position with pixel grid
        if (retro) {
            float ppu = pixc.assetsPixelsPerUnit;

            float invRPPU = 1 / ppu;

            float invRZ = unitsToPixels / ppu;

            // scale to ppu
            cameraOffset.x = cameraOffset.x / invRZ;
            cameraOffset.y = cameraOffset.y / invRZ;

            // Measures the offset in asset pixels, removes the shifts, rounds, adds the shifts
            // back and returns to units. With 16 per unit and no shifts, 1.03 becomes 16.48,
            // rounds to 16 and ends at 1.0.
            relative.x = (Mathf.Round(relative.x / invRPPU -
                                      cameraOffset.x -
                                      spriteOffsetFine.x) +
                          cameraOffset.x +
                          spriteOffsetFine.x) * invRPPU;

            relative.y = (Mathf.Round(relative.y / invRPPU -
                                      cameraOffset.y -
                                      spriteOffsetFine.y) +
                          cameraOffset.y +
                          spriteOffsetFine.y) * invRPPU;
        } else {
            relative.x = (Mathf.Round(relative.x / invUnitsToPixels -
                                      cameraOffset.x -
                                      spriteOffsetFine.x) +
                          cameraOffset.x +
                          spriteOffsetFine.x + spriteOffset.x) *
                          invUnitsToPixels;

            relative.y = (Mathf.Round(relative.y / invUnitsToPixels -
                                      cameraOffset.y -
                                      spriteOffsetFine.y) +
                          cameraOffset.y +
                          spriteOffsetFine.y + spriteOffset.y) *
                          invUnitsToPixels;
        }

        // apply position
        gameObjectPos = relative + camPos;

        // Z comes from the saved position, so only x and y are snapped.
        transform.position = new Vector3(gameObjectPos.x,
                                         gameObjectPos.y,
                                         actualPosition.z);
    }


    void OnRenderObject () {
        // restore position after render
        if (shouldRestorePosition) {
            shouldRestorePosition = false;
            transform.position = actualPosition;
        }
    }

}
