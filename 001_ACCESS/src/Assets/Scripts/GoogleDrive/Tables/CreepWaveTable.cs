using System;

using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
    /// <summary>
    /// Таблица описывает прогон.
    /// </summary>
    public class CreepWaveTable : GoogleDocsTable<CreepWave>
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CreepWaveTable"/>, 
        /// используя строки таблиц.
        /// </summary>
        /// <param name="range">Таблица с описаниями прогонов.</param>
        /// <param name="startRowIndex">Индекс первой строки, с котороый нужно начинать чтение таблицы.</param>
        /// <param name="startColIndex">Индекс первой ячейки, с которой нужно начать чтение.</param>
        /// <param name="count">Количество спавнов.</param>
        /// <exception cref="IndexOutOfRangeException">
        /// <para><paramref name="startRowIndex"/> меньше нуля или больше количества строк в таблице.</para>
        /// </exception>
        public CreepWaveTable(TableRange range, Int32 startRowIndex, Int32 startColIndex, Int32 count)
        {
            // Only startRowIndex is checked; each of the count rows must exist as well, or
            // indexing throws.
            if (range == null) throw new ArgumentNullException("range");

            if (startRowIndex < 0 || startRowIndex >= range.Rows.Count) throw new IndexOutOfRangeException("startRowIndex");

            // Each wave reads three cells from one row, so count rows give count waves in row
            // order.
            for (var i = 0; i < count; i++)
                this.Add(new CreepWave(range.Rows[startRowIndex + i], startColIndex));
        }
    }
}
