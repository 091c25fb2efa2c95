/*
 * Tilts this object by the device gyroscope relative to the attitude captured when it was enabled,
 * and exposes the resulting small X and Y angles.
 */
using UnityEngine;

public class GyroBG : MonoBehaviour 
{
    //角度
    private float m_AngleX = 0.0f;
    private float m_AngleY = 0.0f;
    private Quaternion base_rotation_inv;
    
    /// <summary>
    /// X軸角度
    /// </summary>
    public float GetAngleX
    {
        get
        {
            return m_AngleX;
        }
    }
    
    /// <summary>
    /// Y軸角度
    /// </summary>
    public float GetAngleY
    {
        get
        {
            return m_AngleY;
        }
    }
    
    
    void OnEnable() 
    {
        if( SystemInfo.supportsGyroscope ){
          Input.gyro.enabled = true;
          // Inverting the attitude at enable time makes later readings relative to how the device
          // was held then.
          base_rotation_inv = Quaternion.Inverse( Input.gyro.attitude );  
        }
    }
 
    void Update () 
    {
        Quaternion hoge = base_rotation_inv * Input.gyro.attitude;
        hoge = new Quaternion( hoge.x, hoge.y, -hoge.z, hoge.w ) ;
        // Euler angles come back in the range 0 to 360, so ClampAngle first maps them to ±180. For
        // example, 350 becomes -10, which stays within ±30, and times -0.1 gives 1 degree.
        m_AngleX = ClampAngle(hoge.eulerAngles.x, -30, 30) * -0.1f;
        m_AngleY = ClampAngle(hoge.eulerAngles.y, -50, 50) * -0.1f;
        transform.localRotation = Quaternion.Euler(m_AngleX, m_AngleY, 0);
    }
    
    /// <summary>
    /// 角度補正
    /// </summary>
   private float ClampAngle( float _ang ,float _min ,float _max )
    {
        //NG値が引っかかったら
        if( _ang > 180.0f )
        {
            _ang -= 360.0f;
        }
        else if( _ang < -180.0f )
        {
            _ang += 360.0f;
        }
        
        return Mathf.Clamp(_ang,_min,_max);
    }
    
    void OnDisable() {
        Input.gyro.enabled = false;
    }
}
