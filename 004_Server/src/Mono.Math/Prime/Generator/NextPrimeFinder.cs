/*
 * Picks the starting point for a sequential prime search: a copy of the BigInteger passed as
 * Context, made odd by setting its lowest bit.
 */
using System;

namespace Mono.Math.Prime.Generator {
	[CLSCompliant (false)]
	public class NextPrimeFinder : SequentialSearchPrimeGeneratorBase {

		protected override BigInteger GenerateSearchBase (int bits, object Context)
		{
			// Context is the number to which we add.

			if (Context == null)
				throw new ArgumentNullException ("Context");

			BigInteger odd = new BigInteger ((BigInteger)Context);
			odd.setBit( 0 );
			return odd;
		}
	}
}
