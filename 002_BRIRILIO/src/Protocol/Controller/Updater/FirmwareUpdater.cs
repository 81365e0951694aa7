/*
 * Upgrades a device's firmware in four steps run in order: download the image, send a reset
 * command, wait for the device to appear as a removable drive, and write the image onto it.
 * UpgradeAsync shows a progress dialog, runs each step on a pool thread and stops at the first
 * step that throws, showing that step's error text. The steps pass data through fields: the
 * download fills _binBytes and the drive search fills _deviceLetter, and the copy step reads both,
 * so the array order must be kept. Dispose calls DialogHelper.CloseDialog and is left to the
 * caller.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BRIRILIO.Controls.Dialogs;
using BRIRILIO.Helper;
using HandyControl.Properties.Langs;
using Serilog;
using System.IO;
using System.Windows;
using BRIRILIO.Protocol;

namespace BRIRILIO.Protocol.Controller.Updater;

public class FirmwareUpdater : IDisposable
{
    private readonly UpgradeDialog _upgradeDialog;
    private readonly UpgradeProcess[] _upgradeProcesses;
    private readonly ControllerBRIRILIODevice _device;
    private readonly string _binUrl;

    /// <summary>
    /// Set by DownloadFirmware and read by CopyFirmwareFile.
    /// </summary>
    private byte[]? _binBytes;
    /// <summary>
    /// Drive root found by SearchDevice, such as E:\, used as the copy target.
    /// </summary>
    private string? _deviceLetter;

    public FirmwareUpdater(ControllerBRIRILIODevice device, string binUrl)
    {
        _device = device;
        _binUrl = binUrl;
        _upgradeDialog = new UpgradeDialog();


        // Each step pairs its action with the progress text shown while it runs and the error text
        // shown if it throws.
        _upgradeProcesses =
        [
            new UpgradeProcess(DownloadFirmware, LangProvider.Instance.UpgradeServiceProgress1,
                LangProvider.Instance.UpgradeServiceFailed4),
            new UpgradeProcess(ResetDevice, LangProvider.Instance.UpgradeServiceProgress2,
                LangProvider.Instance.UpgradeServiceFailed3),
            new UpgradeProcess(SearchDevice, LangProvider.Instance.UpgradeServiceProgress3,
                LangProvider.Instance.UpgradeServiceFailed2),
            new UpgradeProcess(CopyFirmwareFile, LangProvider.Instance.UpgradeServiceProgress4,
                LangProvider.Instance.UpgradeServiceFailed1),
        ];
    }

    public async Task UpgradeAsync()
    {
        DialogHelper.ShowDialog(_upgradeDialog);
        // Captured by the lambda and set on the pool thread; it is read only after the await, once
        // the step has finished.
        var upgradeSuccess = true;
        foreach (var upgradeProcess in _upgradeProcesses)
        {
            _upgradeDialog.SetDisplayText(upgradeProcess.DisplayTip);
            await Task.Run(() =>
            {
                try
                {
                    upgradeProcess.Process();
                }
                catch (Exception e)
                {
                    upgradeSuccess = false;
                    Log.Error(e, "Upgrade Device Failed");
                    GrowlHelper.Error(upgradeProcess.ErrorTip);
                }

                // Half-second pause after every step, failed or not, before the next text is
                // shown.
                Thread.Sleep(500);
            });
            if (!upgradeSuccess)
            {
                break;
            }
        }

        if (upgradeSuccess)
        {
            GrowlHelper.Success(LangProvider.Instance.UpgradeServiceSuccess);
        }
    }

    private void DownloadFirmware()
    {
        using var httpClient = new HttpClient();
        // Blocks on the download; a non-success status throws and fails the first step.
        var response = httpClient.GetAsync(_binUrl).Result;
        _binBytes = response.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync().Result;
    }

    private void ResetDevice()
    {
        // Writes a three-byte command to the device. On success the device is removed from
        // DeviceProvider before the drive search starts; a failed write fails the step.
        byte[] buffer = [0x00, 0x45, 0x36];
        if (_device.WriteData(buffer))
        {
            DeviceProvider.Default.TryRemoveDevice(_device);
        }
        else
        {
            throw new Exception("Device Reset Failed");
        }
    }

    private void SearchDevice()
    {
        // Polls about once a second for up to 60 seconds. For example, a drive that appears after
        // 5 s is found on roughly the sixth check; if none appears, the step fails.
        var outTime = DateTime.Now + TimeSpan.FromSeconds(60);
        while (DateTime.Now < outTime)
        {
            if (GetDiskLetter(out _deviceLetter))
            {
                return;
            }

            Thread.Sleep(1000);
        }

        throw new Exception("Search Device Letter Timeout");
    }

    private void CopyFirmwareFile()
    {
        // For product id 0x6077, the copy runs in the delete-then-write mode of the overload.
        var isK100Air = _device.Info.DeviceProductId == 0x6077;
        // Up to 10 attempts one second apart; the overload logs each failure, and after the tenth
        // the step throws.
        for (var i = 0; i < 10; i++)
        {
            if (CopyFirmwareFile(_binBytes!, _deviceLetter!, isK100Air))
            {
                return;
            }

            Thread.Sleep(1000);
        }

        throw new Exception("Upgrade Device Failed");
    }

    /// <summary>
    /// Returns the first ready removable drive whose root holds a file named exactly FIRMWARE.BIN
    /// (ordinal, case-sensitive match). An exception while reading any drive ends the scan for that
    /// poll and yields false.
    /// </summary>
    private bool GetDiskLetter(out string? diskLetter)
    {
        diskLetter = null;
        try
        {
            var drives = DriveInfo.GetDrives();
            foreach (var driveInfo in drives)
            {
                if (driveInfo.DriveType == DriveType.Removable && driveInfo.IsReady)
                {
                    // 可能存在正在拷贝文件的情况，获取不到文件系统名称
                    var files = Directory.GetFiles(driveInfo.Name);
                    foreach (var f in files)
                    {
                        if (Path.GetFileName(f) == "FIRMWARE.BIN")
                        {
                            diskLetter = driveInfo.Name;
                            return true;
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "Get Disk Letter Failed");
        }

        return false;
    }

    /// <summary>
    /// Copies two bundled files into the drive's System Volume Information folder, then writes the
    /// image. Normally the image overwrites FIRMWARE.BIN; with deleteWrite, FIRMWARE.BIN is deleted
    /// and the image is written as upgrade.bin. Any failure, including a missing bundled file, is
    /// logged and returns false so the caller retries.
    /// </summary>
    private bool CopyFirmwareFile(byte[] buffer, string devicePath, bool deleteWrite)
    {
        try
        {
            var dataSourceDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System Volume Information");
            var dataDestDir = Path.Combine(devicePath, "System Volume Information");
            // Copy Data To device
            string[] dataPaths =
            [
                "IndexerVolumeGuid",
                "WPSettings.dat",
            ];

            // Check Dest Dir
            Directory.CreateDirectory(dataDestDir);

            foreach (var dataPath in dataPaths)
            {
                var sourceDataPath = Path.Combine(dataSourceDir, dataPath);
                var destDataPath = Path.Combine(dataDestDir, dataPath);
                File.Copy(sourceDataPath, destDataPath, true);
            }

            var firmwarePath = Path.Combine(devicePath, "FIRMWARE.BIN");
            if (deleteWrite)
            {
                var upgradePath = Path.Combine(devicePath, "upgrade.bin");
                File.Delete(firmwarePath);
                File.WriteAllBytes(upgradePath, buffer);
            }
            else
            {
                File.WriteAllBytes(firmwarePath, buffer);
            }

            return true;
        }
        catch (Exception e)
        {
            Log.Error(e, "Copy Firmware To Device Failed");
            return false;
        }
    }

    /// <summary>
    /// Closes the dialog opened at the start of UpgradeAsync, which never closes it itself, so
    /// callers dispose after awaiting the upgrade.
    /// </summary>
    public void Dispose()
    {
        DialogHelper.CloseDialog();
    }

    /// <summary>
    /// Immutable description of one upgrade step.
    /// </summary>
    private sealed class UpgradeProcess(Action process, string displayTip, string errorTip)
    {
        public Action Process { get; } = process;
        public string DisplayTip { get; } = displayTip;
        public string ErrorTip { get; } = errorTip;
    }
}
