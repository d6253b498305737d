/*
 * Creates a fixed number of particle systems under a named parent and hands them out in rotation.
 * getParticle returns the front entry and moves it to the end, so after every amount calls the
 * same system comes back. Without a prefab no array is built, and getParticle returns null.
 */
using UnityEngine;

public class ParticlePool
{
    private int _particleAmount;
    private ParticleSystem[] _particles;

    public ParticlePool(ParticleSystem particlePrefab, int amount = 10)
    {
        this._particleAmount = amount;

        if (particlePrefab != null)
        {
            this._particles = new ParticleSystem[this._particleAmount];
            GameObject _particlePoolParent = new GameObject("Particle Pool: " + particlePrefab.name);

            for (int i = 0; i < this._particleAmount; i++)
            {
                this._particles[i] = Object.Instantiate(particlePrefab, Vector3.zero, new Quaternion(), _particlePoolParent.transform);
            }
        }
    }

    public ParticleSystem getParticle()
    {
        if (this._particles == null)
        {
            return null;
        }
        ParticleSystem particle = this._particles[0];
        this.shiftUp();
        return particle;
    }

    public int getAmount() => this._particleAmount;

    private void shiftUp()
    {
        ParticleSystem tmp = this._particles[0];
        // Rotates left by one. For example, [A,B,C] returns A and becomes [B,C,A].
        System.Array.Copy(this._particles, 1, this._particles, 0, this._particles.Length - 1);
        this._particles[this._particles.Length - 1] = tmp;
    }
}
