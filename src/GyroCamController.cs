using UnityEngine;

/// <summary>
/// 陀螺仪相机: turns the gyroscope on when it starts and sets this object's rotation from the
/// device attitude every frame, until StopGyro.
/// </summary>
public class GyroCamController : MonoBehaviour
{
    private static GyroCamController m_instance = null;

    public static GyroCamController Instance
    {
        get { return m_instance; }
    }

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        Input.gyro.enabled = true;
    }

    void Update()
    {
        if (!Input.gyro.enabled)
            return;
        Quaternion q = Input.gyro.attitude;
        // The device reports a right-handed attitude; flip it into Unity's left-handed space and
        // turn it so the camera looks out of the back of the device.
        transform.localRotation = Quaternion.Euler(90f, 0f, 0f) * new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    public void StopGyro()
    {
        Input.gyro.enabled = false;
    }

    void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;
    }
}
