/*
 * Swings the object about its local Y axis by sin(elapsed / _Period) × _Angle degrees, so _Angle
 * is the peak and one full swing takes 2π × _Period seconds.
 */
using UnityEngine;

public class Wheels : MonoBehaviour
{
    public float _Angle;
    public float _Period;

    float _Time;

    void Update()
    {
        _Time += Time.deltaTime;
        float angle = Mathf.Sin(_Time / _Period);
        transform.localRotation = Quaternion.Euler(new Vector3(0.0f, angle * _Angle, 0.0f));
    }
}
