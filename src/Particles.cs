/*
 * Paint particles behind the pens: one particle a call, in the triangle's colour, sized by the
 * stroke width; faster pens leave shorter-lived particles.
 */
using UnityEngine;

public class Particles : MonoBehaviour
{
	public ParticleSystem particles;

	public void AddParticles(Vector3 position, Color color, float width, bool is2xSpeed, float penSpeed)
	{
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
		emitParams.position = position;
		emitParams.startColor = color;
		emitParams.startSize = width;
		emitParams.startLifetime = (is2xSpeed ? 0.5f : 1f) / Mathf.Max(1, penSpeed);
		particles.Emit(emitParams, 1);
	}
}
