/*
 * Makes GUIDs: random version 4 ones through Guid.NewGuid, and time-ordered version 7 ones built
 * from a millisecond clock plus cryptographic random bytes. The clock can be injected and defaults
 * to the current UTC Unix time in milliseconds.
 */
using System;
using System.Security.Cryptography;

namespace Shared.GuidProvider
{
  public class GuidProvider : IGuidProvider
  {
    //https://www.ietf.org/rfc/rfc9562.html
    private static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();
    private readonly Func<long> _millisecondsSinceEpoch;

    public GuidProvider(Func<long> millisecondsSinceEpoch = null)
    {
      _millisecondsSinceEpoch = millisecondsSinceEpoch;
      if (_millisecondsSinceEpoch == null)
        _millisecondsSinceEpoch = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public Guid NewGuid()
    {
      return Guid.NewGuid();
    }

    public Guid NewV7Guid()
    {
      var ms = _millisecondsSinceEpoch();
      var rand = new byte[10];
      _random.GetBytes(rand);

      // Sets the top nibble to 7 for the version and the top two bits of rand[2] to binary 10 for
      // the variant. The timestamp is split into its high 32 bits and its low 16 bits.
      rand[0] &= 0x0f;
      rand[0] |= 0x70;

      rand[2] &= 0x3f;
      rand[2] |= 0x80;

      return new Guid(
        (int)(ms >> 16),
        (short)(ms),
        (short)((rand[0] << 8) | rand[1]),
        rand[2],
        rand[3],
        rand[4],
        rand[5],
        rand[6],
        rand[7],
        rand[8],
        rand[9]);
    }
  }
}
