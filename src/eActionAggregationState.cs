/// <summary>
/// ActionAggregation とその子アクションの再生状態.
/// </summary>
public enum eActionAggregationState
{
	Wait,
	Play,
	Finish,
}
