using System;
using live2d;

/// <summary>
/// Two-axis form of L2DTargetPoint3Theatre: the point (x, y) follows the target set by Set with
/// limited speed and acceleration, slowing near it. Used for the drag and body directions.
/// </summary>
public class L2DTargetPointTheatre
{
    /// <summary>
    /// Maximum speed per second; divided by FRAME_RATE it is the per-frame limit.
    /// </summary>
    public float FACE_PARAM_MAX_V = 5.3333335F;
    /// <summary>
    /// Seconds to reach full speed.
    /// </summary>
    public float TIME_TO_MAX_SPEED = 0.15F;
    public const int FRAME_RATE = 30;
    private float faceTargetX = 0.0F;
    private float faceTargetY = 0.0F;
    private float faceX = 0.0F;
    private float faceY = 0.0F;
    private float faceVX = 0.0F;
    private float faceVY = 0.0F;
    private long lastTimeSec = 0;

    public L2DTargetPointTheatre()
    {
    }

    public void Set(float x, float y)
    {
        faceTargetX = x;
        faceTargetY = y;
    }

    public float getX()
    {
        return faceX;
    }

    public float getY()
    {
        return faceY;
    }

    public void update()
    {
        float maxV = FACE_PARAM_MAX_V / FRAME_RATE;

        // The first call only records the time.
        if (0 == lastTimeSec)
        {
            lastTimeSec = UtSystem.getUserTimeMSec();
            return;
        }

        long curTimeSec = UtSystem.getUserTimeMSec();
        float deltaTimeWeight = (float)(curTimeSec - lastTimeSec) * FRAME_RATE / 1000.0f;
        lastTimeSec = curTimeSec;

        float frameToMaxSpeed = TIME_TO_MAX_SPEED * FRAME_RATE;
        float maxA = deltaTimeWeight * maxV / frameToMaxSpeed;

        float dx = faceTargetX - faceX;
        float dy = faceTargetY - faceY;

        if (dx == 0.0F && dy == 0.0F)
            return;

        float d = (float)Math.Sqrt((double)(dx * dx + dy * dy));

        float vx = maxV * dx / d;
        float vy = maxV * dy / d;

        float ax = vx - faceVX;
        float ay = vy - faceVY;

        float a = (float)Math.Sqrt((double)(ax * ax + ay * ay));
        if (a < -maxA || a > maxA)
        {
            ax *= maxA / a;
            ay *= maxA / a;
        }

        faceVX += ax;
        faceVY += ay;

        // Speed cap from the distance left, so the point eases into the target.
        float maxV2 = 0.5f * ((float)Math.Sqrt((double)(maxA * maxA + 16 * maxA * d - 8 * maxA * d)) - maxA);
        float curV = (float)Math.Sqrt((double)(faceVX * faceVX + faceVY * faceVY));

        if (curV > maxV2)
        {
            faceVX *= maxV2 / curV;
            faceVY *= maxV2 / curV;
        }

        faceX += faceVX;
        faceY += faceVY;
    }
}
