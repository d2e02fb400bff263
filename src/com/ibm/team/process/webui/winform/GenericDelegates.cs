namespace com.ibm.team.process.webui.winform
{
    // Returns object
    internal delegate T2 GenericDelegate<T1, T2>(T1 param);

    // Returns object and sets paramers by ref
    internal delegate T3 GenericDelegate<T1, T2, T3>(ref T1 param1, ref T2 param2);
} // end ns com.ibm.team.process.webui.winform
