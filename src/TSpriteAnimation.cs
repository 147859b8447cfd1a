/*
 * Plays a flipbook animation by moving the texture offset across a grid of tiles in one texture.
 * Awake makes sure the object has a renderer, a mesh and a material that shows the texture. In
 * play mode only, Start waits out delayTime and then calls Play. Frames are numbered across the
 * whole grid, and framesPerSet splits that sequence into consecutive sets, so Play turns
 * currentSet into a frame range. Update then moves one frame per frame period through NextFrame,
 * which picks the tile with SelectTile and applies the Once, Loop or PingPong rule; changing
 * currentSet while running restarts playback on the next Update.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TSpriteAnimation : MonoBehaviour
{
    public Texture spriteTexture;

    /// <summary>
    /// Frames per second, used only when frameTime is zero or below.
    /// </summary>
    public int fps;
    /// <summary>
    /// Seconds per frame; any value above zero overrides fps.
    /// </summary>
    public float frameTime = 0f;
    public float delayTime = 0f;
    /// <summary>
    /// Index into framesPerSet; it must be a valid index whenever Play runs.
    /// </summary>
    public int currentSet = 0;
    /// <summary>
    /// Frame count of each set in grid order; set s begins after the sum of all earlier counts.
    /// </summary>
    public List<int> framesPerSet;

    /// <summary>
    /// Number of tile columns; consecutive frames move left to right along a row.
    /// </summary>
    public int tilingX;
    public int tilingY;

    public TilingDirection tilingDirection = TilingDirection.BottomToTop;

    /// <summary>
    /// When set, the material keeps its own texture scale instead of being scaled to one tile.
    /// </summary>
    public bool ignoreMatTiling;

    public PlayMode playMode = PlayMode.Loop;
    public LoopMode loopMode = LoopMode.Forward;
    /// <summary>
    /// Read only in Once mode, where it removes the object one frame period after the last frame.
    /// </summary>
    public bool autoDestruct = false;

    /// <summary>
    /// When assigned, this object is destroyed in place of the one this component is on.
    /// </summary>
    public GameObject root;

    // Tiling Material
    public Material material;

    // Animation Variable
    private int frameInc = 1;
    /// <summary>
    /// First frame of the playing set, inclusive.
    /// </summary>
    private int startFrame;
    /// <summary>
    /// One past the last frame of the playing set.
    /// </summary>
    private int endFrame;
    private int currentFrame;
    private bool playing = false;
    private int playingSet = 0;
    /// <summary>
    /// Time gathered since the last frame change.
    /// </summary>
    private float delta;
    private bool destroyOnNextFrame;

    public enum TilingDirection
    {
        BottomToTop = 0,
        TopToBottom = 1,
    }

    public enum PlayMode
    {
        Loop = 0,
        Once = 1,
    }

    public enum LoopMode
    {
        Forward = 0,
        PingPong = 1,
    }

    void Awake()
    {
        if (material == null)
        {
            material = Resources.Load("Materials/SpriteDefault", typeof(Material)) as Material;
        }

        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        if (meshFilter.sharedMesh == null)
        {
            meshFilter.sharedMesh = Resources.Load("Mesh/labelplane", typeof(Mesh)) as Mesh;
        }

        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderer.receiveShadows = false;

        // In play mode, Renderer.material gives this renderer its own material copy, so setting
        // the texture leaves the asset alone; in edit mode the shared material itself is changed.
        if (Application.isPlaying)
        {
            meshRenderer.material = material;
            meshRenderer.material.mainTexture = spriteTexture;
        }
        else
        {
            meshRenderer.sharedMaterial = material;
            meshRenderer.sharedMaterial.mainTexture = spriteTexture;
        }
    }

    IEnumerator Start()
    {
        if (Application.isPlaying)
        {
            // Waits one frame for a texture to arrive through SetTexture; if it is still missing,
            // Play returns without starting.
            if (spriteTexture == null)
            {
                yield return null;
            }

            if (delayTime > 0)
            {
                yield return new WaitForSeconds(delayTime);
            }

            Play();
        }
    }

    void SelectSet(int spriteSet)
    {
        currentSet = spriteSet;
        Play();
    }

    void Update()
    {
        if (playingSet != currentSet)
        {
            Play();
        }

        if (playing)
        {
            delta += Time.deltaTime;
            // For example, fps 12 with frameTime 0 gives about 0.083 seconds per frame.
            float timePerFrame = frameTime > 0 ? frameTime : 1f / fps;
            if (delta > timePerFrame)
            {
                // Subtracting the period instead of zeroing delta keeps the leftover time, and at
                // most one frame is advanced per Update, even after a long pause.
                delta -= timePerFrame;
                // The last frame of a Once run stays visible for one full period before the object
                // is removed.
                if (destroyOnNextFrame)
                {
                    Destroy();
                }
                else
                {
                    NextFrame();
                }
            }
        }
    }

    /// <summary>
    /// Object.Destroy removes the object at the end of the current frame, after playback has been
    /// switched off here.
    /// </summary>
    void Destroy()
    {
        playing = false;

        if (root == null)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(root);
        }
    }

    /// <summary>
    /// Only stores the texture; it reaches the renderer at the next Play.
    /// </summary>
    public void SetTexture(Texture texture)
    {
        spriteTexture = texture;
    }

    /// <summary>
    /// Scales the texture down to one tile; for example, 4 columns and 2 rows give a scale of
    /// (0.25, 0.5).
    /// </summary>
    void SetTextureScale()
    {
        if (Application.isPlaying)
        {
            if (GetComponent<Renderer>().material == null)
            {
                return;
            }

            if (!ignoreMatTiling)
            {
                GetComponent<Renderer>().material.mainTextureScale = new Vector2(1f / tilingX, 1f / tilingY);
            }
        }
        else
        {
            if (GetComponent<Renderer>().sharedMaterial == null)
            {
                return;
            }

            if (!ignoreMatTiling)
            {
                GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(1f / tilingX, 1f / tilingY);
            }
        }
    }

    void SelectTile(int curFrame)
    {
        if (Application.isPlaying)
        {
            if (GetComponent<Renderer>().material == null)
            {
                return;
            }

            // With 4 columns and 2 rows, frame 5 gives column 1 and row 1, so BottomToTop uses
            // offset (0.25, 0.5), while TopToBottom flips the row to 0 and uses (0.25, 0).
            int graphic = curFrame % tilingX;
            int tile = curFrame / tilingX;

            if (tilingDirection == TilingDirection.BottomToTop)
            {
                GetComponent<Renderer>().material.mainTextureOffset = new Vector2((float)graphic / tilingX, (float)tile / tilingY);
            }
            else
            {
                GetComponent<Renderer>().material.mainTextureOffset = new Vector2((float)graphic / tilingX, (float)(tilingY - 1 - tile) / tilingY);
            }
        }
        else
        {
            if (GetComponent<Renderer>().sharedMaterial == null)
            {
                return;
            }

            int graphic = curFrame % tilingX;
            int tile = curFrame / tilingX;

            if (tilingDirection == TilingDirection.BottomToTop)
            {
                GetComponent<Renderer>().sharedMaterial.mainTextureOffset = new Vector2((float)graphic / tilingX, (float)tile / tilingY);
            }
            else
            {
                GetComponent<Renderer>().sharedMaterial.mainTextureOffset = new Vector2((float)graphic / tilingX, (float)(tilingY - 1 - tile) / tilingY);
            }
        }
    }

    /// <summary>
    /// Sums the counts of all earlier sets; with framesPerSet [4, 6, 3], set 2 starts at frame 10.
    /// </summary>
    int GetStartFrame(int curSet)
    {
        int startFrame = 0;
        for (int i = 0; i < curSet; i++)
        {
            startFrame += framesPerSet[i];
        }
        return startFrame;
    }

    // This function is used to play the animation
    public void Play()
    {
        if (spriteTexture == null)
        {
            return;
        }
        SetTextureScale();
        GetComponent<Renderer>().material.mainTexture = spriteTexture;

        // With framesPerSet [4, 6, 3] and set 1, the range is frames 4 to 9 and endFrame is 10.
        delta = 0;
        playingSet = currentSet;
        startFrame = GetStartFrame(currentSet);
        endFrame = startFrame + framesPerSet[currentSet];
        frameInc = 1;
        // Starting one before the range lets the NextFrame call below land on startFrame and show
        // it immediately.
        currentFrame = startFrame - 1;
        playing = true;
        NextFrame();
    }

    void NextFrame()
    {
        // Steps one tile forward or back, depending on frameInc, and shows it before the end
        // checks run.
        currentFrame += frameInc;

        SelectTile(currentFrame);

        bool isFirstFrame = currentFrame == startFrame;
        bool isLastFrame = currentFrame == endFrame - 1;

        switch (playMode)
        {
            case PlayMode.Once:
                // At the last frame, Once either stops and leaves that tile shown, or arms the
                // delayed removal in Update.
                if (isLastFrame)
                {
                    if (autoDestruct)
                    {
                        destroyOnNextFrame = true;
                    }
                    else
                    {
                        playing = false;
                    }
                }
                break;

            case PlayMode.Loop:
                if (loopMode == LoopMode.Forward)
                {
                    if (isLastFrame)
                    {
                        // Set to one before the start so that the next step wraps around to
                        // startFrame.
                        currentFrame = startFrame - 1;
                    }
                }
                else if (loopMode == LoopMode.PingPong)
                {
                    // Turns around at either end, so frames 4 to 9 play 4 to 9, then 8 down to 4,
                    // then 5 onward, with each end frame shown once per turn.
                    if ((frameInc < 0 && isFirstFrame) || (frameInc > 0 && isLastFrame))
                    {
                        frameInc = -frameInc;
                    }
                }
                break;
        }
    }
}
