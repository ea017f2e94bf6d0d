public static class JQNJHCP1532XNcxB5123o3691
{
    public static bool cheats;
}
