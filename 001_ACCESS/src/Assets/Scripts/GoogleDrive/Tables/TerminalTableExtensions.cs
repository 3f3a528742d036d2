using System;
using System.Text;

using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
    /// <summary>
    /// Класс с методами расширения для структур, описывающих таблицы терминалов.
    /// </summary>
    public static class TerminalTableExtensions
    {
        /// <summary>
        /// Поиск заполненной строки.
        /// </summary>
        /// <param name="range">Объект, с которого будет сделан поиск.</param>
        /// <param name="startFromRow">Индекс строки, начиная с которого будет произведен поиск.</param>
        /// <returns>
        /// Индекс первой непустой строки или <c>-1</c>.
        /// </returns>
        public static int FindNonEmptyRow(this TableRange range, int startFromRow)
        {
            // Passing null throws instead of returning -1, so -1 always means no match in a valid
            // range.
            if (range == null) throw new ArgumentNullException("range");

            // A start index outside the rows returns -1 rather than throwing; the same happens for
            // an empty range, where Rows.Count is 0.
            if (startFromRow < 0 || startFromRow >= range.Rows.Count) return -1;

            for (var i = startFromRow; i < range.Rows.Count; i++)
                if (range.Rows[i].IsNotEmptyRow()) return i;

            return -1;
        }

        /// <summary>
        /// Поиск пустой строки.
        /// </summary>
        /// <param name="range">Объект, с которого будет сделан поиск.</param>
        /// <param name="startFromRow">Индекс строки, начиная с которого будет произведен поиск.</param>
        /// <returns>
        /// Индекс первой пустой строки или <c>-1</c>.
        /// </returns>
        public static int FindEmptyRow(this TableRange range, int startFromRow)
        {
            // Mirrors FindNonEmptyRow: null throws, an out-of-range start returns -1.
            if (range == null) throw new ArgumentNullException("range");

            if (startFromRow < 0 || startFromRow >= range.Rows.Count) return -1;

            for (var i = startFromRow; i < range.Rows.Count; i++)
                if (range.Rows[i].IsEmptyRow()) return i;

            return -1;
        }

        /// <summary>
        /// Проверяет является строка пустой или нет.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <returns>
        /// <c>true</c> если строка пустая.
        /// </returns>
        public static bool IsEmptyRow(this StringList row)
        {
            // A row whose Items list is empty counts as empty, since the loop never runs.
            if (row == null) throw new ArgumentNullException("row");

            // Whitespace-only cells count as filled; only null or "" cells are treated as blank.
            for (var i = 0; i < row.Items.Count; i++)
                if (!String.IsNullOrEmpty(row.Items[i])) return false;

            return true;
        }

        /// <summary>
        /// Проверяет является строка непустой или нет.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <returns>
        /// <c>true</c> если строка непустая.
        /// </returns>
        public static bool IsNotEmptyRow(this StringList row)
        {
            // Null is rejected by IsEmptyRow, so this throws ArgumentNullException too.
            return !row.IsEmptyRow();
        }

        /// <summary>
        /// Отображение в виде строки объекта типа <see cref="TerminalTableItem"/>.
        /// </summary>
        /// <param name="sb">Буфер, в который будет записан результат.</param>
        /// <param name="item">Объект, который необходимо отобразить в виде строки.</param>
        public static void AppendItem(this StringBuilder sb, TerminalTableItem item)
        {
            // Debug dump; item must not be null, since its fields are read directly.
            sb.AppendLine(String.Format("Title = {0}, NameRu = {1}, NameEn = {2}", item.Title, item.NameRu, item.NameEn));
            sb.AppendLine(String.Format("Element1 = {0} Element2 = {1} DragLimit={2}", item.Element1, item.Element2, item.DragLimit));
            sb.AppendLine(String.Format("Arg = {0}, Ant = {1}, Credits = {2}", item.Arg, item.Ant, item.Credits));

            sb.AppendLine("Creep Waves");
            // Each wave goes through the CreepWave overload, one line per wave.
            for (var i = 0; i < item.CreepWawes.Count; i++)
                sb.AppendItem(item.CreepWawes[i]);
        }

        /// <summary>
        /// Отображение в виде строки объекта типа <see cref="CreepWave"/>.
        /// </summary>
        /// <param name="sb">Буфер, в который будет записан результат.</param>
        /// <param name="item">Объект, который необходимо отобразить в виде строки.</param>
        public static void AppendItem(this StringBuilder sb, CreepWave item)
        {
            sb.AppendLine(String.Format("Creep = {0}, Count = {1}, DelayTime = {2}", item.Creep, item.Count, item.DelayTime));
        }
    }
}
