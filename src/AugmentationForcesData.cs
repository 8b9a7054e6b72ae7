/// <summary>
/// 병력 증강 퀘스트 엔드 컨텐츠 데이터에 대한 클래스입니다.
/// </summary>
public class AugmentationForcesData
{
    public int min;
    public int max;
    public int probability;
}
