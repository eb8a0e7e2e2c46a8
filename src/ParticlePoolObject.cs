/*
 * Plays a pooled particle effect: Awake stops it, and Play restarts it and hands the object back
 * to ObjectPoolManager after one duration.
 */
using UnityEngine;

public class ParticlePoolObject : MonoBehaviour {

	void Awake ()
    {
        GetComponent<ParticleSystem>().playOnAwake = false;
        GetComponent<ParticleSystem>().Stop(true);
    }

	void Start () 
	{
	}

    void Release()
    {
        ObjectPoolManager.instance.Release(this.name, this.gameObject);
    }

    public void Play()
    {
        // Stopping first restarts an effect still running from an earlier use.
        this.GetComponent<ParticleSystem>().Stop(true);
        this.GetComponent<ParticleSystem>().Play(true);

        Invoke("Release", this.GetComponent<ParticleSystem>().duration);
    }
}
