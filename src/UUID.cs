/*
 * Makes new random ids in the 36-character 8-4-4-4-12 form; callers keep the last twelve.
 */
public class UUID
{
    public static string M_Create_UUID()
    {
        return System.Guid.NewGuid().ToString();
    }
}
