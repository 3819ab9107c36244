using System;

namespace SylaTro.Sincronizacao
{
    public static class AppVersion
    {
        /// <summary>
        /// Versão com três partes, comparada com a gravada em cynenia.versao ("1.0.190").
        /// </summary>
        public static Version GetAppVersion()
        {
            return new Version(1, 0, 190);
        }
    }
}
