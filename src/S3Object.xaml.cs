/*
 * Holds the window's bound state and turns a file drop into S3 uploads. On a drop, proccessFile
 * decodes the pasted Base64 access string into keys, session token and customer number, and checks
 * them with validateProperties. It then maps the chosen region to a bucket and endpoint and builds
 * a transfer client for each dropped path. startUpload walks folders recursively and awaits Upload
 * for each file, which forms the object key under the customer number. Each finished file,
 * successful or failed, adds a line to FileName and to Flag. Flag's count against the expected
 * file count decides when Done is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using Amazon.S3.Model;
using Amazon;
using Amazon.S3;
using Amazon.S3.Transfer;
using Amazon.Runtime;
using System.Text;

public class S3Object : ViewModelBase
{
    /// <summary>
    /// Progress log bound to the window: a "Starting upload" line before each file and the result
    /// text after it.
    /// </summary>
    private ObservableCollection<string> _FileName = new ObservableCollection<string>();
    public ObservableCollection<string> FileName
    {
        get { return _FileName; }
        set { SetProperty(ref _FileName, value); }
    }
    private string _AccessKey;
    public string AccessKey
    {
        get { return _AccessKey; }
        set { SetProperty(ref _AccessKey, value); }
    }
    private string _SecretKey;
    public string SecretKey
    {
        get { return _SecretKey; }
        set { SetProperty(ref _SecretKey, value); }
    }
    private ComboBoxItem _Region;
    public ComboBoxItem Region
    {
        get { return _Region; }
        set { SetProperty(ref _Region, value); }
    }
    private string _CustomerNumber;
    public string CustomerNumber
    {
        get { return _CustomerNumber; }
        set { SetProperty(ref _CustomerNumber, value); }
    }

    /// <summary>
    /// One entry per finished file, whether it succeeded or not; its Count is what startUpload
    /// compares with the expected file total.
    /// </summary>
    private ObservableCollection<string> _Flag = new ObservableCollection<string>();
    public ObservableCollection<string> Flag
    {
        get { return _Flag; }
        set { SetProperty(ref _Flag, value); }
    }
    private int _UploadedNumber;
    public int UploadedNumber
    {
        get { return _UploadedNumber; }
        set { SetProperty(ref _UploadedNumber, value); }
    }
    private string _token;
    public string Token
    {
        get { return _token; }
        set { SetProperty(ref _token, value); }
    }
    /// <summary>
    /// The pasted Base64 access string; it is decoded again on every drop into AccessKey,
    /// SecretKey, Token and CustomerNumber.
    /// </summary>
    private string _Secret;
    public string Secret
    {
        get { return _Secret; }
        set { SetProperty(ref _Secret, value); }
    }

    public S3Object()
    {
    }

    /// <summary>
    /// Called from the window's Drop handler; nothing happens unless the drag carries file paths.
    /// </summary>
    public void proccessFile(DragEventArgs e)
    {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            try
            {
                //base64 decode
                byte[] encoding = Convert.FromBase64String(Secret);
                // The text is split on the whole three-character separator "[|]", and the parts
                // are read as access key, secret key, session token and customer number;
                // "A[|]S[|]T[|]42" gives customer number 42.
                string[] Secrets = Encoding.UTF8.GetString(encoding).Split("[|]");
                if (Secrets.Count() < 4)
                {
                    MessageBox.Show("Invalid Secret. Code: INCOMPLETE_PARTS");
                    return;
                }
                AccessKey = Secrets[0];
                SecretKey = Secrets[1];
                Token = Secrets[2];
                CustomerNumber = Secrets[3];
            }
            catch (ArgumentException arg)
            {
                // A null Secret makes Convert.FromBase64String throw ArgumentNullException, which
                // lands here; text that is not Base64 throws FormatException, which falls to the
                // general catch.
                MessageBox.Show("You must enter an AccessKey. Code: NO_USER_INPUT"); 
                return;
            }
            catch(Exception ex)
            {
                MessageBox.Show("Code: MALFORMED_SECRET: " + ex.ToString());
                return;
            }

            if (validateProperties())
            {
                var numberOfObjects = 0;
                // The selected ComboBoxItem's Content must be exactly "APAC", "US" or "Europe" to
                // pick a bucket and endpoint.
                var regionSelected = (string)this.Region.Content;
                Dictionary<string, Object> regionData = new Dictionary<string, object>();
                switch (regionSelected)
                {
                    case "APAC":
                        regionData = new Dictionary<string, Object>
                        {
                            { "Bucket", "alronia-ap-southeast-2-default-db" },
                            { "RegionCode", RegionEndpoint.APSoutheast2 }
                        };
                        break;
                    case "US":
                        regionData = new Dictionary<string, Object>
                        {
                            { "Bucket", "alronia-us-west-2-default-db" },
                            { "RegionCode", RegionEndpoint.USWest2 }
                        };
                        break;
                    case "Europe":
                        regionData = new Dictionary<string, Object>
                        {
                            { "Bucket", "alronia-eu-west-1-default-db" },
                            { "RegionCode", RegionEndpoint.EUWest1 }
                        };
                        break;
                }

                string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Every file in the whole drop counts, so a folder with two files plus one in a
                // subfolder, dropped with one more file, gives 4.
                foreach (string p in path)
                    numberOfObjects += Directory.Exists(p) ? Directory.GetFiles(p, "*", SearchOption.AllDirectories).Count() : 1;
                Flag.Clear();
                foreach (string p in path)
                {
                    FileAttributes attr = System.IO.File.GetAttributes(p);
                    string key = null;
                    //detect whether its a directory or file
                    if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        // Trimming a trailing separator first means C:\Data\Photos\ still yields
                        // C:\Data\Photos, whose folder name Photos later anchors every object key in
                        // that tree.
                        key = p.TrimEnd(Path.DirectorySeparatorChar);
                    }
                    // The bucket name is placed in the host name, and the region endpoint is set
                    // alongside it.
                    string serviceURL = "https://" + (string)regionData["Bucket"] + ".s3.amazonaws.com";
                    SessionAWSCredentials sessionAWS = new SessionAWSCredentials(AccessKey, SecretKey, Token);
                    AmazonS3Config awsConfig = new AmazonS3Config { ServiceURL = serviceURL, RegionEndpoint = ((RegionEndpoint)regionData["RegionCode"]) };
                    TransferUtility transferUtil = new TransferUtility(new AmazonS3Client(sessionAWS, awsConfig));
                    startUpload(key, p, transferUtil, numberOfObjects, (string)regionData["Bucket"]);
                }

            }
        }
    }
    /// <summary>
    /// This method is async void, so the folder loop starts each file's upload without waiting for
    /// the earlier ones to finish.
    /// </summary>
    private async void startUpload(string key, string path, TransferUtility transferUtil, int numberOfObjects, string bucket)
    {
        if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
        {
            foreach (string p in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                startUpload(key, p, transferUtil, numberOfObjects, bucket);
            }
        }
        else
        {
            FileName.Add("Starting upload for " + path);
            // Upload never throws, and failures come back as the error message, so they are still
            // logged and counted.
            string outputFlag = await Upload(key, transferUtil, path, CustomerNumber, bucket);
            FileName.Add(outputFlag);
            Flag.Add(outputFlag);
            UploadedNumber += 1;
        }

        // Done appears once Flag has at least as many entries as the files in this drop; with 3
        // files, the third completion triggers it.
        if (Flag.Count >= numberOfObjects)
        {
            MessageBox.Show("Done");
        }
    }

    /// <summary>
    /// Returns false at the first missing value, checking the region before the decoded
    /// credentials, and shows a message naming that case.
    /// </summary>
    private Boolean validateProperties()
    {
        if (Region == null)
        {
            MessageBox.Show("You must select a region. Code: NO_REGION_INPUT");
            return false;
        }
        if (AccessKey == null)
        {
            MessageBox.Show("Invalid Secret. Code: NO_AK");
            return false;
        }
        if (SecretKey == null)
        {
            MessageBox.Show("Invalid Secret. Code: NO_SK");
            return false;
        }
        if (CustomerNumber == null)
        {
            MessageBox.Show("Invalid Secret. Code: NO_CN");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the object key and uploads the single file; errors are shown in a message box and
    /// returned as text instead of thrown.
    /// </summary>
    private static async Task<string> Upload(string key, TransferUtility s3_client, string path, string Cnum, string bucket)
    {
        try
        {
            string keyName = "";
            if (key != null)
            {
                // Keeps the dropped folder's name and the path below it, with forward slashes; after
                // dropping C:\Data\Photos, the file C:\Data\Photos\sub\a.jpg gets Photos/sub/a.jpg.
                keyName = (Path.GetFileName(key) + path.Substring(key.Length)).Replace('\\', '/');
            }
            else
            {
                // A file dropped on its own is stored under just its file name.
                keyName = Path.GetFileName(path);
            }
            // The customer number prefix puts every object under that customer, e.g.
            // 42/Photos/sub/a.jpg.
            keyName = Cnum + "/" + keyName;
            await s3_client.UploadAsync(path, bucket, keyName);
            return "Uploaded " + path;

        }
        catch (AmazonS3Exception e)
        {
            MessageBox.Show(e.Message);
            return e.Message;
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
            return e.Message;
        }
    }
}
