using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Threading;

#nullable enable

/// <summary>
/// One fixed-size text line per running task, kept in a memory-mapped view so the lines written
/// before a crash stay in the file. With the defaults the file is 500 x 64 = 32000 bytes.
/// </summary>
public sealed class CrashMarker : IDisposable
{
    // Layout: a marker file consisting of "slots" of exactly _slotSize bytes.
    // Each slot stores a single line: STATUS TASKID YYMMDD HHMMSS DESCRIPTION
    // Lines are padded with spaces and always terminated by '\n' at offset (slotSize - 1).

    private readonly MemoryMappedFile _mmf;
    private readonly MemoryMappedViewAccessor _view;
    private readonly int _slotSize;
    private readonly int _slots;
    private readonly SlotPool _pool;
    /// <summary>
    /// Shared by all instances. Ids start at 1; idle slots carry 0.
    /// </summary>
    private static int _taskIdCounter;

    // Reusable buffer per thread to reduce allocations
    [ThreadStatic] private static byte[]? _threadBuffer;

    // Synchronize view access to preserve astomicity of line writes
    private readonly object _viewSync = new object();

    // slots: number of slots (1..N). slotSize: bytes per slot (power of two recommended, e.g., 64).
    public CrashMarker(string path, int slots = 500, int slotSize = 64)
    {
        // The prefix is always 25 bytes (1 + 1 + 8 + 1 + 13 + 1). A slot of 32 leaves 6
        // description bytes; one of 64 leaves 38.
        if (slots <= 0) throw new ArgumentOutOfRangeException(nameof(slots));
        if (slotSize < 32) throw new ArgumentOutOfRangeException(nameof(slotSize));

        _slots = slots;
        _slotSize = slotSize;
        _pool = new SlotPool(_slots);

        // long, so that slots * slotSize cannot overflow int.
        long length = (long)_slots * _slotSize;

        // ⚡ Create directory if needed
        string? dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);

        // Ensure file exists and has the expected length (total size = slots * slotSize)
        using (var fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete))
        {
            // A file of the right length is reused as it is, so lines from an earlier run stay
            // readable until overwritten. Any other length is reset to idle lines.
            if (fs.Length != length)
            {
                fs.SetLength(length);

                // Initialize all slots as IDLE (space-filled, terminated by '\n')
                for (int i = 0; i < _slots; i++)
                {
                    WriteSlotRaw(fs, i, MakeLine('I', 0, "", _slotSize));
                }

                fs.Flush(true);
            }
        }

        // leaveOpen false hands the stream to the map; disposing _mmf closes it.
        using (var fs2 = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete))
        {
            _mmf = MemoryMappedFile.CreateFromFile(
                fs2,
                mapName: null,
                capacity: length,
                access: MemoryMappedFileAccess.ReadWrite,
                inheritability: HandleInheritability.None,
                leaveOpen: false);
        }

        _view = _mmf.CreateViewAccessor(0, length, MemoryMappedFileAccess.ReadWrite);
    }

    /// <summary>
    /// One holder per slot at a time: Acquire throws when none is free instead of waiting, and a
    /// second release throws.
    /// </summary>
    private sealed class SlotPool
    {
        private readonly int _slots;
        private readonly ConcurrentStack<int> _free;
        private readonly int[] _inUse;

        public SlotPool(int slots)
        {
            _slots = slots;
            _free = new ConcurrentStack<int>();
            // Pushed from the highest index down, so slot 0 is handed out first.
            _inUse = new int[slots];

            // Preenche freelist (faça isso fora de qualquer lock)
            for (int i = slots - 1; i >= 0; i--)
                _free.Push(i);
        }

        public int Acquire()
        {
            if (!_free.TryPop(out var slot))
                throw new InvalidOperationException("Não há slots disponíveis (pool esgotado).");

            // Marca como em uso, checando replicas acidentais.
            if (Interlocked.Exchange(ref _inUse[slot], 1) != 0)
                throw new InvalidOperationException("Slot inconsistente: adquirido mas já estava em uso.");

            return slot;
        }

        public void Release(int slot)
        {
            // The uint cast also rejects negative indices.
            if ((uint)slot >= (uint)_slots)
                throw new ArgumentOutOfRangeException(nameof(slot));

            // Marca como livre e checa sanidade
            if (Interlocked.Exchange(ref _inUse[slot], 0) != 1)
                throw new InvalidOperationException("Release inválido: slot não estava em uso (double-release?).");

            // Pushed only after the flag is cleared, so whoever pops it next finds it free.
            _free.Push(slot);
        }
    }

    /// <summary>
    /// Obtém um slot exclusivo (dentro do pool). Chamar <see cref="ReleaseSlot"/> quando terminar.
    /// </summary>
    public int AcquireSlot() => _pool.Acquire();

    /// <summary>
    /// Libera um slot previamente adquirido. Liberar um slot já livre lança exceção.
    /// </summary>
    public void ReleaseSlot(int slot) => _pool.Release(slot);

    public SlotScope BeginScope(string description)
        => new SlotScope(this, description);

    /// <summary>
    /// A struct: disposing two copies of one scope releases the slot twice, which throws.
    /// </summary>
    public readonly struct SlotScope : IDisposable
    {
        private readonly CrashMarker _owner;
        public readonly int Slot;
        public readonly int TaskId;

        // Cria um escopo marcando ACTIVE em um slot exclusivo - GARANTIDO.
        internal SlotScope(CrashMarker owner, string description)
        {
            _owner = owner;
            TaskId = Interlocked.Increment(ref _taskIdCounter);
            Slot = owner.AcquireSlot();
            _owner.MarkActive(Slot, TaskId, description);
        }

        public void Dispose()
        {
            // Marquei como TERMINATED
            _owner.MarkTerminated(Slot, TaskId);
            // Marked terminated before release; once released, another scope may overwrite the
            // slot.
            _owner.ReleaseSlot(Slot);
        }

        internal void MarkError(string description)
        {
            _owner.MarkError(Slot, TaskId, description);
        }
    }

    // Public API -----------------------------------------------------------------

    /// <summary>Marks a slot as active (in-progress).</summary>
    /// <param name="slot">Slot index (0..slots-1)</param>
    /// <param name="taskId">An integer identifier for the task within the running process</param>
    /// <param name="description">ASCII description, truncated/padded to fit one slot</param>
    public void MarkActive(int slot, int taskId, string description)
        => WriteSlot(slot, 'A', taskId, description, flush: true);

    /// <summary>Marks a slot as terminated (successful end). Rewrites the prefix with the current time; the description is kept.</summary>
    public void MarkTerminated(int slot, int taskId)
        => WriteSlotMetadataOnly(slot, 'T', taskId, flush: false);

    /// <summary>Marks a slot as error (exception occurred). Overwrites tail with error message.</summary>
    public void MarkError(int slot, int taskId, string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            WriteSlotMetadataOnly(slot, 'E', taskId, flush: true);
            return;
        }

        // A long message keeps its end: with 64-byte slots, its last 38 bytes.
        WriteSlotWithRightAlignedDescription(slot, 'E', taskId, message, flush: true);
    }

    // Overwrite status back to idle (no flush)
    public void MarkIdle(int slot)
        => WriteSlot(slot, 'I', 0, "", flush: false);

    private void WriteSlot(int slot, char status, int taskId, string description, bool flush)
    {
        ValidateSlot(slot);

        // bytes is the thread's shared buffer; it is copied into the view before this thread
        // builds another line.
        byte[] bytes = MakeLine(status, taskId, description, _slotSize);
        long offset = (long)slot * _slotSize;

        // The lock keeps other threads' writes and flushes from interleaving with this line's.
        lock (_viewSync)
        {
            _view.WriteArray(offset, bytes, 0, _slotSize);
            if (flush)
                _view.Flush(); // Flush: descarrega alterações pendentes da visão de acesso nos sistemas de arquivos em disco físico ou de rede.
        }
    }

    // Escreve apenas STATUS TASKID YYMMDD HHMMSS + '\n'
    private void WriteSlotMetadataOnly(int slot, char status, int taskId, bool flush)
    {
        ValidateSlot(slot);

        // Only the prefix and the '\n' change; the old description stays after them.
        byte[] prefix = MakePrefixBytes(status, taskId);
        int rest = _slotSize - 1;
        int toCopy = Math.Min(prefix.Length, Math.Max(0, rest));
        long offset = (long)slot * _slotSize;

        lock (_viewSync)
        {
            if (toCopy > 0)
                _view.WriteArray(offset, prefix, 0, toCopy);

            // Força '\n' na última posição do slot
            _view.Write(offset + _slotSize - 1, (byte)'\n');

            if (flush)
                _view.Flush();
        }
    }

    private void WriteSlotWithRightAlignedDescription(int slot, char status, int taskId, string description, bool flush)
    {
        ValidateSlot(slot);

        byte[] prefix = MakePrefixBytes(status, taskId);

        // Layout: [0 .. prefixLen-1] = prefixo
        //         [prefixLen .. _slotSize-2] = área da descrição (alinhada à direita)
        //         [_slotSize-1] = '\n'
        int rest = _slotSize - 1; // índice do '\n'
        // The 25-byte prefix is below the smallest slot's 31 usable bytes, so toCopy is always the
        // whole prefix.
        int toCopy = Math.Min(prefix.Length, Math.Max(0, rest));
        long offset = (long)slot * _slotSize;

        // With 64-byte slots: 64 - 25 - 1 = 38 bytes.
        int descFieldLen = _slotSize - toCopy - 1;   // até o penúltimo byte, antes de '\n';
        byte[]? descField = null;
        if (descFieldLen > 0)
        {
            // Space-filled, so a shorter message erases the old description. Non-ASCII characters
            // become '?'.
            descField = new byte[descFieldLen];
            // preenche espaços
            for (int i = 0; i < descFieldLen; i++) descField[i] = (byte)' ';

            // ASCII-only: troque por outro Encoding se precisar
            byte[] descAscii = Encoding.ASCII.GetBytes(description ?? "");
            int descToUse = Math.Min(descAscii.Length, descFieldLen);

            if (descToUse > 0)
            {
                // pega a cauda da descrição (últimos 'descToUse' caracteres)
                int srcStart = descAscii.Length - descToUse;
                // Example: a 50-byte message in a 38-byte field keeps bytes 12 to 49.
                int dstStart = descFieldLen - descToUse; // alinha à direita
                Buffer.BlockCopy(descAscii, srcStart, descField, dstStart, descToUse);
            }
        }

        lock (_viewSync)
        {
            if (toCopy > 0)
                _view.WriteArray(offset, prefix, 0, toCopy);

            if (descField != null)
                _view.WriteArray(offset + toCopy, descField, 0, descField.Length);

            // Sempre força '\n' na última posição do slot
            _view.Write(offset + _slotSize - 1, (byte)'\n');

            if (flush)
                _view.Flush();
        }
    }

    private void ValidateSlot(int slot)
    {
        if (slot < 0 || slot >= _slots) throw new ArgumentOutOfRangeException(nameof(slot));
    }

    private static byte[] MakePrefixBytes(char status, int taskId)
    {
        // Somente o prefixo (sem overflow nem true-up). O último byte fica reservado para '\n'.
        string prefix = $"{status} {taskId:X8} {DateTime.Now:yyMMdd HHmmss} ";
        // X8 always gives 8 hex digits, even after the id counter wraps to negatives. The time is
        // local.
        return Encoding.ASCII.GetBytes(prefix);
    }

    // Builds the slot's entry: STATUS<ID as HEX><time><space(s)><Descriprtion>\n (slotSize bytes), no BOM
    // Mind this format: TaskId is formatted as fixed length hex. This forces the timestamp to start at byte 11. Then description starts at 25, to simplify parsing.
    private static byte[] MakeLine(char status, int taskId, string description, int slotSize)
    {
        // minimal instrumentation (no perf counters or Activity here)
        // Profilers note: MakeLine is called on every WriteSlot; keep allocations low (_threadBuffer reuse).
        if (_threadBuffer == null || _threadBuffer.Length != slotSize)
            _threadBuffer = new byte[slotSize];

        // Preenche o buffer com espaços para evitar lixo de chamadas anteriores
        for (int z = 0; z < _threadBuffer.Length; z++) _threadBuffer[z] = (byte)' ';

        // Monta prefixo "STATUS TASKID YYMMDD HHMMSS " usando seu helper
        if (description == null) description = "";

        // Copiamos o máximo de caracteres possíveis (ASCII apenas). Guaranteed to fit in one slot bytes!
        // The last byte of the slot is reserved for '\n'
        int rest = slotSize - 1;
        // MakeLine returns _threadBuffer itself, whose bytes hold only until this thread's next
        // call. The buffer is spaced out first so nothing of the previous line remains, and
        // rebuilt when the slot size differs.
        byte[] prefix = MakePrefixBytes(status, taskId);
        // With 64-byte slots, 63 - 25 = 38 bytes. A longer description keeps its start, unlike
        // MarkError, which keeps the end.
        int restLen = rest - prefix.Length;
        if (restLen < 0) restLen = 0;
        byte[] descBytes = Encoding.ASCII.GetBytes(description);

        // Trunca a descrição ao espaço disponível
        if (descBytes.Length > restLen)
            Array.Resize(ref descBytes, restLen);

        // copia prefixo
        if (prefix.Length > 0)
        {
            Buffer.BlockCopy(prefix, 0, _threadBuffer, 0, Math.Min(prefix.Length, rest));
        }

        // copia descrição logo após o prefixo, CONTENDO checagens de limite de array
        if (descBytes.Length > 0 && prefix.Length < rest)
        {
            int copyLen = Math.Min(descBytes.Length, rest - prefix.Length);
            Buffer.BlockCopy(descBytes, 0, _threadBuffer, prefix.Length, copyLen);
        }

        // Garanta newline no final
        _threadBuffer[slotSize - 1] = (byte)'\n';

        return _threadBuffer;
    }

    private static void WriteSlotRaw(FileStream fs, int slot, byte[] slotBytes)
    {
        // Uses the line's length as the slot size; every caller passes lines of _slotSize.
        long offset = (long)slot * slotBytes.Length;
        fs.Position = offset;
        fs.Write(slotBytes, 0, slotBytes.Length);
    }

    public void Dispose()
    {
        // Under the lock, so disposal waits for a write in progress.
        lock (_viewSync)
        {
            _view.Dispose();
            _mmf.Dispose();
        }
    }
}
