using LitJson;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////////
/// 업적 데이터에 대한 클래스입니다.
///////////////////////////////////////////////////////////////////////////////////
public class AchievementData : BaseData
{
    ////Memeber Variable//////////////////////////////////////////////////////

    public const string VALRARIXAchievement_NoneID = "NONE";

    // 업적 인덱스 _ id
    // 업적 카테고리 _ category
    // 업적 이름 문구 id _ nameid       - 뷰어로 표시되는 자원 id
    // 업적 이름 문구 link _ namelink
    // 업적 종류 _ type 레거시
    // 정렬 순서 _ orderid
    // 업적 종류 _ class
    // 퀵미션 같이 중요한 업적 _ quick
    // 그룹 단계 _ groupstep        - 그룹에서 현재 단계 .. 1/3 이렇게 표시해주는 용도
    // 비교 종류 _ comparisontype
    // 비교 기준 수치 _ comparisonvalue
    // 표기되어야 할 실제 수치 _ comparisonrealvalue
    // 타입별 세부 기준 1 _ type_val1
    // 타입별 세부 기준 2 _ type_val2
    // 아이콘 스프라이트 명 _ icon
    // 보상 종류 _ rewardtype
    // 보상 값   재화면 reward_val1, 아이템이면 아이템 id _ reward_val1
    // 보상 값 2 _ reward_val2
    // 업적 보상 포인트 _ point
    // 설명문구 id _ explanationid
    // 설명문구 link _ explanationlink
    // 퍼블 적용 테스트 _ activation
    // 구글 엑티브 플레이 id googleid
    // 애플 엑티브 센터 id appleid

    public EAchieveCategory category;
    public int nameID;
    public string nameLink;
    public string type;
    public int orderID;
    public EAchieveClassType classType;
    public EAchieveQuickType quickType;
    public int gruopStep;
    public EAchieveComparisonType comparisonType;
    public int comparisonValue;
    public int comparisonRealValue;
    public int Type_Val1;
    public int Type_Val2;
    public string IconName;
    public EAchieveRewardType rewardType;
    public int reward_Val1;
    public int reward_Val2;
    public int point;
    public int explanationID;
    public string explanationLink;
    public bool activation;
    public string googleID;
    public string appleID;
    ////Public Methods///////////////////////////////////////////////////////
    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        // Column names are lowercased before lookup, so header case in the file does not matter; a
        // repeated header keeps the value of its last column.
        Dictionary<string, string> parmas = new Dictionary<string, string>();

        // Assumes each row has at least as many cells as there are headers; a shorter row throws
        // on inputData[i].
        for (int i = 0; i < headers.Length; i++)
        {
            parmas[headers[i].ToLower()] = inputData[i];
        }

        parmas.TryParse("id", out id);
        parmas.TryParse<EAchieveCategory>("category", out category);
        parmas.TryParse("nameid", out nameID);
        parmas.TryParse("namelink", out nameLink);
        parmas.TryParse("type", out type);
        parmas.TryParse("orderid", out orderID);
        parmas.TryParse<EAchieveClassType>("class", out classType);
        parmas.TryParse<EAchieveQuickType>("quick", out quickType);
        parmas.TryParse("groupstep", out gruopStep);    // groupstep
        parmas.TryParse<EAchieveComparisonType>("comparisontype", out comparisonType);
        parmas.TryParse("comparisonvalue", out comparisonValue); //comparisonvalue
        parmas.TryParse("comparisonrealvalue", out comparisonRealValue);    // comparisonrealvalue
        parmas.TryParse("type_val1", out Type_Val1);
        parmas.TryParse("type_val2", out Type_Val2);
        parmas.TryParse("icon", out IconName);
        parmas.TryParse<EAchieveRewardType>("rewardtype", out rewardType);
        parmas.TryParse("reward_val1", out reward_Val1);
        parmas.TryParse("reward_val2", out reward_Val2);
        parmas.TryParse("point", out point);
        parmas.TryParse("explanationid", out explanationID);
        parmas.TryParse("explanationlink", out explanationLink);
        parmas.TryParse("activation", out activation);
        parmas.TryParse("googleid", out googleID);
        parmas.TryParse("appleid", out appleID);

        // A googleid cell of "NONE" becomes an empty string, so later code only has to test for
        // empty. This line throws if googleID was left null by a missing column.
        if(googleID.Equals(VALRARIXAchievement_NoneID))
        {
            googleID = string.Empty;
        }

        // Same rule for appleid: "NONE" becomes an empty string.
        if (appleID.Equals(VALRARIXAchievement_NoneID))
        {
            appleID = string.Empty;
        }

        return true;
    }
}
