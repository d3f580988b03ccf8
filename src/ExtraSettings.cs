// Extra settings loaded from the backend: the image categories {info:[{id, catName}]}.
public static class ExtraSettings
{
    public static JSONObject categoryData;
}
