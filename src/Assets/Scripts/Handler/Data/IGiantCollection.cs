// GiantDictionary, GiantList 가 응답을 받는 공통 입구 (AL.Util.UpdateValue, CastValue 에서 사용)
public interface IGiantCollection
{
	void UpdateValues(object value, bool isClear);
}
