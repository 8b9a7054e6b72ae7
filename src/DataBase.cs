/// <summary>
/// 데이타들을 보관하는 베이스 클래스
/// </summary>
public class DataBase
{
    int id;
    string name;
}
