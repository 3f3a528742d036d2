using System;

using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
    /// <summary>
    /// Описывает спавн.
    /// </summary>
    public class CreepWave : GoogleDocsTableItem
    {
        /// <summary>
        /// Количество крипов в спавне.
        /// </summary>
        public Int32 Count;

        /// <summary>
        /// Тип крипа.
        /// </summary>
        public String Creep;

        /// <summary>
        /// Задержка перед началом спавна.
        /// </summary>
        public TimeSpan DelayTime;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CreepWave"/>
        /// преобразуя строки, считанные из GoogleDocs.
        /// </summary>
        /// <param name="row">Строка из документа.</param>
        /// <param name="startColIndex">Индекс первого столбца, с которого нужно начать чтение.</param>
        /// <exception cref="IndexOutOfRangeException">
        /// <para>Начиная с <paramref name="startColIndex"/> в строке меньше трёх столбцов.</para>
        /// </exception>
        public CreepWave(StringList row, Int32 startColIndex)
        {
            // Three cells are read from startColIndex: creep type, count and delay in seconds.
            if (row == null) throw new ArgumentNullException("row");

            // Needs startColIndex + 2 < Items.Count. For example, a start of 5 needs at least 8
            // cells.
            if (startColIndex + 2 >= row.Items.Count) throw new IndexOutOfRangeException("startColIndex");

            this.Creep = row.Items[startColIndex];
            this.Count = ParseInt(row.Items[startColIndex + 1]);
            // The delay cell is read as seconds, so "1.5" would be 1.5 seconds.
            this.DelayTime = ParseTimeSpanAsSeconds(row.Items[startColIndex + 2]);
        }
    }
}
