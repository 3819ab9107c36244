/*
 * Fills log.txt to exactly 5 MiB and writes one entry. The full file must then move whole to
 * log.txt.old, and log.txt must start over holding only the new entry.
 */
using System;
using System.IO;
using SylaTro;
using Xunit;

namespace Pdv.Tests
{
    public class LogTests
    {
        [Fact]
        public void LogCheioEMovidoParaOld()
        {
            string caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");
            string backup = caminho + ".old";
            // Removes any backup from an earlier run so the size check sees only this move.
            File.Delete(backup);
            File.WriteAllText(caminho, new string('x', 5 * 1024 * 1024));

            new Log(LogTipo.Padrao).Gravar("nova entrada");

            Assert.Equal(5 * 1024 * 1024, new FileInfo(backup).Length);
            Assert.Contains("nova entrada", File.ReadAllText(caminho));
            Assert.True(new FileInfo(caminho).Length < 1024);
        }
    }
}
