/*
 * Time is 0 and so the default value; Infinity is 2.
 */
namespace Galvitia
{
	// パーティクルの寿命の種類
	public enum eParticleLifeSpanType
	{
		eParticleLifeSpanType_Time,
		eParticleLifeSpanType_Distance,
		eParticleLifeSpanType_Infinity,
	}
}
