namespace DALNOVAN.Integration.Servicebus.Core
{
  
    /// <typeparam name="T">Any .Net Type</typeparam>
    /// <param name="value">Copy of an Enumerator current item</param>
    /// <param name="doBreak">Set to true to Break out of the enumeration</param>
   
    public delegate void ForEachAction<T>(T value, ref bool doBreak);
}
