using System;

using GServer;

using UnityEngine;

namespace Assets.Scripts.GoogleDrive.Tables
{
    /// <summary>
    /// Описывает элемент данных с таблицы терминалов.
    /// </summary>
    public class TerminalTableItem : GoogleDocsTableItem
    {
        /// <summary>
        /// Заголовок с внутренним идентификатором терминала.<para/>
        /// Например, "TERMINAL_SHOUTH".
        /// </summary>
        public String Title;

        /// <summary>
        /// Локализованное имя терминала на русском.
        /// </summary>
        public String NameRu;

        /// <summary>
        /// Локализованное имя терминала на английском.
        /// </summary>
        public String NameEn;

        /// <summary>
        /// Координаты выставляемого элемента 1.
        /// </summary>
        public Vector3 Element1;

        /// <summary>
        /// Координаты выставляемого элемента 2.
        /// </summary>
        public Vector3 Element2;

        /// <summary>
        /// Ограничение зоны перемещения элемента X.
        /// </summary>
        public Rect DragLimit;

        /// <summary>
        /// Время жизни снаряда эмитера.
        /// </summary>
        public Single Arg;

        /// <summary>
        /// Время перезарядки эмитера.
        /// </summary>
        public Single Ant;

        /// <summary>
        /// Стоимость активации терминала.
        /// </summary>
        public Single Credits;

        /// <summary>
        /// Таблица спавнов.
        /// </summary>
        public CreepWaveTable CreepWawes;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="TerminalTableItem"/>, 
        /// используя строки таблиц.
        /// </summary>
        /// <param name="range">Таблица, в которй находятся описания терминалов.</param>
        /// <param name="startRowIndex">Индекс первой строки, с котороый нужно начинать чтение таблицы.</param>
        /// <exception cref="IndexOutOfRangeException">
        /// <para><paramref name="startRowIndex"/> меньше нуля или больше количества строк в таблице.</para>
        /// </exception>
        public TerminalTableItem(TableRange range, Int32 startRowIndex)
        {
            // The bounds check only covers the first row; reading rows up to startRowIndex + 19
            // still throws from the list indexer if the block is shorter.
            if (range == null) throw new ArgumentNullException("range");

            if (startRowIndex < 0 || startRowIndex >= range.Rows.Count) throw new IndexOutOfRangeException();

            // A terminal is a fixed vertical block: the title, Russian and English names in column
            // 0 of the first three rows, then numeric values in column 1.
            this.Title = range.Rows[startRowIndex].Items[0];
            this.NameRu = range.Rows[startRowIndex + 1].Items[0];
            this.NameEn = range.Rows[startRowIndex + 2].Items[0];

            // Each coordinate sits on its own row: Element1 uses rows +5..+7 and Element2 uses
            // rows +9..+11, with a one-row gap before each group.
            this.Element1.x = ParseFloat(range.Rows[startRowIndex + 5].Items[1]);
            this.Element1.y = ParseFloat(range.Rows[startRowIndex + 6].Items[1]);
            this.Element1.z = ParseFloat(range.Rows[startRowIndex + 7].Items[1]);

            this.Element2.x = ParseFloat(range.Rows[startRowIndex + 9].Items[1]);
            this.Element2.y = ParseFloat(range.Rows[startRowIndex + 10].Items[1]);
            this.Element2.z = ParseFloat(range.Rows[startRowIndex + 11].Items[1]);

            // Rect fields are set one by one, so width and height are taken as written and not
            // derived from a second corner.
            this.DragLimit.x = ParseFloat(range.Rows[startRowIndex + 13].Items[1]);
            this.DragLimit.y = ParseFloat(range.Rows[startRowIndex + 14].Items[1]);
            this.DragLimit.width = ParseFloat(range.Rows[startRowIndex + 15].Items[1]);
            this.DragLimit.height = ParseFloat(range.Rows[startRowIndex + 16].Items[1]);

            // Arg, Ant and Credits are the last three rows of the block, +17..+19.
            this.Arg = ParseFloat(range.Rows[startRowIndex + 17].Items[1]);
            this.Ant = ParseFloat(range.Rows[startRowIndex + 18].Items[1]);
            this.Credits = ParseFloat(range.Rows[startRowIndex + 19].Items[1]);

            // The waves are 15 rows read from column 5 onward, starting at row +2. With a start of
            // 10, that covers rows 12..26 and columns 5..7.
            this.CreepWawes = new CreepWaveTable(range, startRowIndex + 2, 5, 15);
        }
    }
}
