namespace com.ibm.team.foundation.core.quickdiff
{
    /// <summary>
    /// The two sequences that LCS compares, and how two of their elements match.
    /// </summary>
    public interface ILCSInput
    {
        int length1();

        int length2();

        object get1(int index);

        object get2(int index);

        bool match(object element1, object element2);
    }
}
