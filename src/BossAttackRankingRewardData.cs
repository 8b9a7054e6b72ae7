using LitJson;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////////
/// 드래곤 킹 트레이닝 보스 어택 종료 후 
/// 사용자 랭킹에 따라 보상을 주기 때문에 보상 데이터에 대한 클래스입니다.
///////////////////////////////////////////////////////////////////////////////////
public class BossAttackRankingRewardData : BaseData
{
    public int nameId;
    /// <summary>
    /// r1..r3 are rank thresholds that decide which league name is shown.
    /// </summary>
    public int r1;              // 리그명 노출 조건(순위)
    public int r2;              // 리그명 노출 조건(순위)
    public int r3;              // 리그명 노출 조건(순위)
    /// <summary>
    /// r1End..r3End are rank thresholds that decide which earned grade is shown.
    /// </summary>
    public int r1End;           // 획득 등급 표시 조건(순위)
    public int r2End;           // 획득 등급 표시 조건(순위)
    public int r3End;           // 획득 등급 표시 조건(순위)
    public string leagueIcon;
    public string rewardIcon;   // 획득 보상 표시 이미지

    ////Public Methods///////////////////////////////////////////////////////
    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        // Headers are lowercased, so "R1End" and "r1end" both match.
        Dictionary<string, string> parmas = new Dictionary<string, string>();

        for (int i = 0; i < headers.Length; i++)
        {
            parmas[headers[i].ToLower()] = inputData[i];
        }

        parmas.TryParse("id", out id);
        parmas.TryParse("nameid", out nameId);
        parmas.TryParse("r1", out r1);
        parmas.TryParse("r2", out r2);
        parmas.TryParse("r3", out r3);
        parmas.TryParse("r1end", out r1End);
        parmas.TryParse("r2end", out r2End);
        parmas.TryParse("r3end", out r3End);
        // Missing columns leave the field at its default, which is null for the icon strings.
        parmas.TryParse("leagueicon", out leagueIcon);
        parmas.TryParse("rewardicon", out rewardIcon);

        return true;
    }
}
