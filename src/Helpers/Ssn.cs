using System;
using System.Text.RegularExpressions;

namespace DALNOVAN.Integration.Servicebus.Core.Helpers
{

  /// <summary>
  /// SSN Value Class.  Checks for Valid SSNs and stores agnostically.
  /// </summary>
  public class Ssn
  {
    /// <summary>
    /// Hyphenated form rejects area 000, 666 or 9xx, group 00 and serial 0000.
    /// </summary>
    private const string _RegexHyphens = @"^(?!(000|666|9))\d{3}-(?!00)\d{2}-(?!0000)\d{4}$";

    /// <summary>
    /// The unhyphenated form only requires nine digits, so it accepts values the hyphenated form
    /// rejects.
    /// </summary>
    private const string _RegexNumbers = @"^\d{9}$";

    #region Properties

    public string AreaNumber { get; set; }

    public string GroupNumber { get; set; }

    public string SerialNumber { get; set; }

    private Guid _Guid;

    /// <summary>
    /// Returns Value As GUID
    /// </summary>
    public Guid Guid
    {
      get
      {
        return _Guid;
      }
      set
      {
        _Guid = value;
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor Passing the value
    /// </summary>
    /// <param name="ssn">The social security number to store.  If this value is not valiish an exception will be thrown.</param>
    public Ssn(string ssn)
    {
      // The check repeats in Parse, so a bad value throws InvalidSsnException from both paths.
      if (IsValid(ssn))
      {
        Parse(ssn);
      }
      else
      {
        throw new InvalidSsnException();
      }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Parses a string for SSN
    /// </summary>
    /// <param name="ssn">The string value to parse</param>
    public void Parse(string ssn)
    {
      if (IsValid(ssn))
      {

        if (ssn.Contains("-"))
        {
          string[] ssnArray = ssn.Split('-');

          AreaNumber = ssnArray[0];
          GroupNumber = ssnArray[1];
          SerialNumber = ssnArray[2];
        }
        else
        {
          // For example, "123456789" splits into area "123", group "45" and serial "6789".
          AreaNumber = ssn.Substring(0, 3);
          GroupNumber = ssn.Substring(3, 2);
          SerialNumber = ssn.Substring(5, 4);
        }
      }
      else
      {
        throw new InvalidSsnException();
      }
    }

    /// <summary>
    /// Determines if a string passed is a valid SSN
    /// </summary>
    /// <param name="ssn">The ssn value to test</param>
    /// <returns></returns>
    public bool IsValid(string ssn)
    {
      // Regex.IsMatch throws ArgumentNullException for null, so a null ssn never reaches
      // InvalidSsnException.
      return (Regex.IsMatch(ssn, _RegexHyphens)
        || Regex.IsMatch(ssn, _RegexNumbers));
    }

    public string ToString(bool hyphenated)
    {
      if (hyphenated)
      {
        // Hyphenated output is "AAA-GG-SSSS"; without hyphens it is the nine digits.
        return ToString();
      }

      return AreaNumber + GroupNumber + SerialNumber;
    }

    /// <summary>
    /// Returns the hyphenated string representation of the SSN
    /// </summary>
    /// <returns>The hyphenated string representation of the SSN</returns> 
    public override string ToString()
    {
      return AreaNumber + "-" + GroupNumber + "-" + SerialNumber;
    }

    /// <summary>
    /// Converts the string to a GUID. If the conversion can not be completed due to invalide SSN formatting
    /// an exception is thrown.
    /// </summary>
    /// <returns></returns>
    public Guid ToGuid()
    {
      // The nine digits are right-padded with 'F' to 32 hex characters, for example
      // 123456789FFF...F.
      return new Guid(
        Regex.Replace(
          ToString(), @"[\-]", string.Empty).PadRight(32, 'F'));
    }

    #endregion
  }
}
