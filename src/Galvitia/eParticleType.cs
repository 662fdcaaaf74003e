/*
 * Billboard is 0 and Ribbon is 5, in declaration order.
 */
namespace Galvitia
{
	// パーティクルの種類(ParticleUnit.ParticleTypeParam に対応)
	public enum eParticleType
	{
		eParticleType_Billboard,
		eParticleType_Point,
		eParticleType_Line,
		eParticleType_PolyLine,
		eParticleType_Confetti,
		eParticleType_Ribbon,
	}
}
