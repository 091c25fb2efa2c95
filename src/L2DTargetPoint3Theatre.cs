/*
 * Eases three angles toward the targets given to Set, with speed and acceleration limits scaled by
 * the real time elapsed between update calls. Each update turns the velocity toward the target by
 * at most maxA, then caps it by the remaining distance so the motion can settle.
 */
using System;
using live2d;

/// <summary>
/// 既存のコードに対して変数の後ろに任意のサフィックスを入力する処理が入っています。
/// 変数名が被っていて、アセンブリが違うがために同じネームスペースになり、
/// コンパイルエラーになりため上述の措置を取っています。
/// 正規の方法は念頭にありませんが、とりあえずは原因である同じネームスペース扱いを
/// 未然に防ぐことに終始しています。
/// </summary>
public class L2DTargetPoint3Theatre
{
    public float ANG_PARAM_MAX_V = 5.3333335F;
    public float TIME_TO_MAX_SPEED = 0.15F;
    public const int FRAME_RATE = 30;
    private float angTargetX = 0.0F;
    private float angTargetY = 0.0F;
    private float angTargetZ = 0.0F;
    private float angX = 0.0F;
    private float angY = 0.0F;
    private float angZ = 0.0F;
    private float angVX = 0.0F;
    private float angVY = 0.0F;
    private float angVZ = 0.0F;
    public L2DTargetPoint3Theatre()
    {
    }

    public void  Set(float x, float y, float z)
    {
        angTargetX = x;
        angTargetY = y;
        angTargetZ = z;
    }

    public float getX()
    {
        return angX;
    }

    public float getY()
    {
        return angY;
    }

    public float getZ()
    {
        return angZ;
    }

    private long lastTimeSec = 0;

    public void  update()
    {
        // maxV is the per-frame speed at the nominal 30 fps: 5.3333335 / 30 ≈ 0.178.
        float maxV = ANG_PARAM_MAX_V / FRAME_RATE;

        // The first call only records the clock, so motion starts on the second update.
        if (0 == lastTimeSec)
        {
            lastTimeSec = UtSystem.getUserTimeMSec();
            return ;
        }

        long curTimeSec = UtSystem.getUserTimeMSec();
        // deltaTimeWeight is the elapsed time counted in 30 fps frames; for example, 50 ms gives
        // 50 * 30 / 1000 = 1.5.
        float deltaTimeWeight = (float) (curTimeSec - lastTimeSec) * FRAME_RATE / 1000.0f;
        lastTimeSec = curTimeSec;

        float frameToMaxSpeed = TIME_TO_MAX_SPEED * FRAME_RATE;		//sec*frame/sec
        // With 0.15 s to reach full speed, frameToMaxSpeed is 4.5 frames, so at weight 1, maxA ≈
        // 0.178 / 4.5 ≈ 0.040.
        float maxA = deltaTimeWeight * maxV / frameToMaxSpeed;			// max_v * frame/sec / (TIME*frame/sec) = max_a


        float dx = angTargetX - angX;
        float dy = angTargetY - angY;
        float dz = angTargetZ - angZ;

        // Returning when already on target also keeps the distance d below from being zero in the
        // divisions.
        if (dx == 0.0F && dy == 0.0F && dz == 0.0F)
            return ;

        float d = (float) System.Math.Sqrt((double) (dx * dx + dy * dy + dz * dz));

        float vx = maxV * dx / d;
        float vy = maxV * dy / d;
        float vz = maxV * dz / d;

        float ax = vx - angVX;
        float ay = vy - angVY;
        float az = vz - angVZ;

        float a = (float) System.Math.Sqrt((double) (ax * ax + ay * ay + az * az));
        // The velocity change toward full speed in the target's direction is shortened to length
        // maxA when it is longer.
        if (a < - maxA || a > maxA)
        {
            ax *= maxA / a;
            ay *= maxA / a;
            az *= maxA / a;
            a = maxA;
        }

        angVX += ax;
        angVY += ay;
        angVZ += az;

        // maxV2 limits speed by the remaining distance d, so the motion slows as it nears the
        // target. When d is large, maxV2 exceeds maxV and the cap has no effect.
        float maxV2 = 0.5f * ((float) System.Math.Sqrt((double) (maxA * maxA + 16 * maxA * d - 8 * maxA * d)) - maxA);
        float curV = (float) System.Math.Sqrt((double) (angVX * angVX + angVY * angVY + angVZ * angVZ));

        if (curV > maxV2)
        {
            angVX *= maxV2 / curV;
            angVY *= maxV2 / curV;
            angVZ *= maxV2 / curV;
        }

        angX += angVX;
        angY += angVY;
        angZ += angVZ;
    }
}
