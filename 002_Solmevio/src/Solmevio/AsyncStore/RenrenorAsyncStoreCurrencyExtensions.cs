/*
 * Converts store currency flags to text. GetCode maps a single currency to its ISO 4217 code, and
 * ValuesToString lists the names of every flag contained in a combined value. The store matches
 * product currency codes through GetCode, and the BoaCompra config writes its accepted currencies
 * back to XML with ValuesToString.
 */
using System;
using System.Collections.Generic;
using Solmevio.Utils.Extensions;
using UnityEngine;

namespace Solmevio.AsyncStore
{
    public static class RenrenorAsyncStoreCurrencyExtensions
    {
        public static string GetCode(this RenrenorAsyncStoreCurrency pCurrency)
        {
            switch (pCurrency)
            {
                case RenrenorAsyncStoreCurrency.AMERICAN_DOLLAR:
                    return "USD";
                case RenrenorAsyncStoreCurrency.BOLIVIANOS:
                    return "BOB";
                case RenrenorAsyncStoreCurrency.COLÓN:
                    return "CRC";
                case RenrenorAsyncStoreCurrency.CORDOBA:
                    return "NIO";
                case RenrenorAsyncStoreCurrency.EURO:
                    return "EUR";
                case RenrenorAsyncStoreCurrency.LIRAS:
                    return "TRY";
                case RenrenorAsyncStoreCurrency.NUEVOS_SOLES:
                    return "PEN";
                case RenrenorAsyncStoreCurrency.PESO_ARGENTINO:
                    return "ARS";
                case RenrenorAsyncStoreCurrency.PESO_CHILENO:
                    return "CLP";
                case RenrenorAsyncStoreCurrency.PESO_COLOMBIANO:
                    return "COP";
                case RenrenorAsyncStoreCurrency.PESO_MEXICANO:
                    return "MXN";
                case RenrenorAsyncStoreCurrency.REAL:
                    return "BRL";
            }
            // Any value without a case, such as a combination of flags, gets an empty code, which
            // the store's currency lookup treats as not accepted.
            return string.Empty;
        }

        public static string ValuesToString(this RenrenorAsyncStoreCurrency pCurrency)
        {
            string sResult = string.Empty;

            // Enum.GetValues returns the values sorted by numeric value, so the names come out in
            // that order.
            Array pAllValues = Enum.GetValues(typeof(RenrenorAsyncStoreCurrency));
            for (int i = 0; i < pAllValues.Length; i++)
            {
                RenrenorAsyncStoreCurrency pTargetValue = (RenrenorAsyncStoreCurrency)pAllValues.GetValue(i);
                if (pCurrency.Has(pTargetValue))
                {
                    sResult += pTargetValue.ToString() + ", ";
                }
            }

            // Cuts from the last comma to the end to drop the trailing ", ". For EURO and REAL,
            // "EURO, REAL, " becomes "EURO, REAL", a form Enum.Parse reads back. If nothing
            // matched, the empty string is returned as is.
            int iLastSeparator = sResult.LastIndexOf(',');
            if (iLastSeparator >= 0)
            {
                sResult = sResult.Remove(iLastSeparator, sResult.Length - iLastSeparator);
            }

            return sResult;
        }
    }
}
