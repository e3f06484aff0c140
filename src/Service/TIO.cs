/*
 * Holds shared identifiers for a service and its UART receive, transmit and credit channels, plus
 * a data size limit and a credit count limit. These are mutable public static fields, not
 * constants, so an assignment anywhere changes them for the whole app.
 */
using System;

namespace Connect.Driver.Service
{
    public static class TIO
    {
        public static Guid SERVICE_UUID = Guid.Parse("0000FEFB-0000-1000-8000-00805F9B34FB");

        public static Guid UART_RX_UUID = Guid.Parse("00000001-0000-1000-8000-008025000000");
        public static Guid UART_TX_UUID = Guid.Parse("00000002-0000-1000-8000-008025000000");
        public static Guid UART_RX_CREDITS_UUID = Guid.Parse("00000003-0000-1000-8000-008025000000");
        public static Guid UART_TX_CREDITS_UUID = Guid.Parse("00000004-0000-1000-8000-008025000000");
        public static int MAX_UART_DATA_SIZE = 20;
        public static int MAX_UART_CREDITS_COUNT = 255;
    }
}
