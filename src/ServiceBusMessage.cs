/*
 * Serializable message record stamped with its creation time. Equality covers all four properties,
 * so two instances with the same creation time, name, identifier and external identifier count as
 * equal in hashed collections and under == and !=.
 */
using System;
using DALNOVAN.Integration.Servicebus.Core;

namespace DALNOVAN.Integration.Servicebus.Core
{
  [Serializable]
  public class ServiceBusMessage : IEquatable<ServiceBusMessage>
  {
    public ServiceBusMessage()
    {
      // DateTime.Now is local time and is part of equality, so a copy must carry DateCreated over
      // to compare equal to its source.
      DateCreated = DateTime.Now;
    }

    public Guid ExternalIdentifier { get; set; }

    [ExposedProperty("Identifier")]
    public int Identifier { get; set; }

    public string Name { get; set; }

    public DateTime DateCreated { get; set; }

    public bool Equals(ServiceBusMessage other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return DateCreated.Equals(other.DateCreated) && string.Equals(Name, other.Name) && Identifier == other.Identifier && ExternalIdentifier.Equals(other.ExternalIdentifier);
    }

    public override string ToString()
    {
      return string.Format("DateCreated: {0}, Name: {1}, Identifier: {2}, ExternalIdentifier: {3}", DateCreated, Name, Identifier, ExternalIdentifier);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Comparing exact types stops a subclass instance from equalling a base instance, which
      // keeps Equals symmetric.
      return obj.GetType() == GetType() && Equals((ServiceBusMessage)obj);
    }

    public override int GetHashCode()
    {
      // unchecked lets the multiplications wrap on overflow instead of throwing, and multiplying
      // by 397 before each XOR spreads the earlier fields' bits.
      unchecked
      {
        int hashCode = DateCreated.GetHashCode();
        hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ Identifier;
        hashCode = (hashCode * 397) ^ ExternalIdentifier.GetHashCode();
        return hashCode;
      }
    }

    public static bool operator ==(ServiceBusMessage left, ServiceBusMessage right)
    {
      // The static object.Equals handles null on either side before calling the override, so null
      // == null is true.
      return Equals(left, right);
    }

    public static bool operator !=(ServiceBusMessage left, ServiceBusMessage right)
    {
      return !Equals(left, right);
    }
  }
}
