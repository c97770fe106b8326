using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// 命中率 or 回避率による当たりかどうかの確率
    /// </summary>
    /// <param name="incidence"></param>
    /// <returns></returns>
    public static bool IsHitOrBlankPPH(int incidence)
    {
        if (incidence <= 0)
            return false;
        else if (incidence >= 100)
            return true;
        else
        {
            // The integer Range has an exclusive upper bound, so this yields 1 to 100. An
            // incidence of 30 hits on 30 of the 100 values.
            int rnd = Random.Range(1, 101);
            return incidence >= rnd;
        }
    }

    public static float GetDegreeVector2(Vector2 from, Vector2 to)
    {
        float x = to.x - from.x;
        float y = to.y - from.y;

        float rad = Mathf.Atan2(y, x);
        return rad * Mathf.Rad2Deg;
    }

    public static float GetRadianVector2(Vector2 from, Vector2 to)
    {
        float x = to.x - from.x;
        float y = to.y - from.y;

        return Mathf.Atan2(y, x);
    }

    /// <summary>
    /// Converts the DE gtoRA.
    /// 60 -> 1.074RD
    /// </summary>
    /// <returns>The DE gtoRA.</returns>
    /// <param name="degree">Degree.</param>
    public static float DEG_TO_RAD(float degree)
    {
        // 60 degrees gives about 1.047 radians.
        return ((degree * 3.1415927f) / 180f);
    }

    public static double DEG_TO_RAD(double degree)
    {
        return ((degree * 3.1415927410125732) / 180.0);
    }

    /// <summary>
    /// Converts the RA dt oDE.
    /// 1.074RD -> 60
    /// </summary>
    /// <returns>The RA dt oDE.</returns>
    /// <param name="radian">Radian.</param>
    public static float RAD_TO_DEG(float radian)
    {
        return ((radian * 180f) / 3.1415927f);
    }

    public static double RAD_TO_DEG(double radian)
    {
        return ((radian * 180.0) / 3.1415927410125732);
    }

    /// <summary>
    /// Get random bool.
    /// </summary>
    /// <returns><c>true</c>, if normal was used, <c>false</c> otherwise.</returns>
    public static bool GetRandomBool(int maxNum){
        // Even results count as true. With an odd maxNum there is one more even value, so true is
        // slightly favoured; maxNum 3 gives 2/3.
        if(Random.Range(0, maxNum) % 2 == 0){
            return true;
        }else{
            return false;
        }
    }

    public static bool GetRandomBool()
    {
        return GetRandomBool(10000);
    }


    /// <summary>
    /// return probability of success, returns True means success.
    /// </summary>
    /// <param name="successValue">Success value.(If no successful 0, I like a change always 100.)</param>
    /// <param name="precisionValue">Precision value.</param>
    public static bool GetProbabilityBool(float successValue, int precisionValue=10000){
        // Values of 0 or below always fail and 100 or above always succeed, without drawing a
        // random number.
        if(successValue <= 0f){
        	return false;
        }else if(successValue >= 100f){
        	return true;
        }

        // A success of 25.5 with precision 10000 succeeds when the draw is below 2550, so
        // precision sets how finely fractional percentages are resolved.
        return Random.Range(0, precisionValue) < (precisionValue * (successValue/100f));
    }
}
