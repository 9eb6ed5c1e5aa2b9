using System;
using System.Text;
using CydeRio.Utilities.ProtocolUnit;
using Xunit;

namespace Enterprise.Tests.CydeRio
{
    // Protocol's reads (getinfo, getdata, application list) show WPF message boxes on their error
    // paths, so under Mono only its writes are reached here, through camInterface as the windows call it.
    public class CameraProtocolTests
    {
        [Fact]
        public void FaceServerAddressIsSetOnThePlainAndTheS2Camera()
        {
            // Every path answers 200 with an empty body. Requests records the paths in the order
            // they arrive.
            using (FakeCamera cam = new FakeCamera(url => Tuple.Create(200, "")))
            {
                string port = cam.Port.ToString();
                string emsg = string.Empty;
                // false selects the plain camera's face_thumbnail call; true selects the S2 call
                // with install id abc.
                Assert.True(camInterface.Instance.updateFaceDataServerIp("", "", "127.0.0.1", port, false, "", "10.1.1.1", "80", ref emsg));
                Assert.True(camInterface.Instance.updateFaceDataServerIp("", "", "127.0.0.1", port, true, "abc", "10.1.1.1", "80", ref emsg));
                // s_appData is the brace-form settings string, UTF-8 encoded and then Base64
                // encoded.
                string s2 = Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "{{appMethod:face_thumbnail},{thumbnail_func:1},{thumbnail_addr:10.1.1.1},{thumbnail_port:80},{reply:info}}"));
                Assert.Equal(new[] {
                    "/cgi-bin/face_thumbnail?thumbnail_func=1&thumbnail_addr=10.1.1.1&thumbnail_port=80",
                    "/cgi-bin/adam.cgi?methodName=sendDataToAdamApplication&installId=abc&s_appDataType=257&s_appData=" + s2 },
                    cam.Requests.ToArray());
            }
        }

        [Fact]
        public void RefusedConnectionAndErrorAnswerFail()
        {
            string emsg = string.Empty;
            // FreePort's port has nothing listening, so the connection is refused. That gives
            // false and leaves emsg empty, while a 500 answer gives false with a message.
            Assert.False(camInterface.Instance.updateFaceDataServerIp("", "", "127.0.0.1", FakeCamera.FreePort().ToString(), false, "", "10.1.1.1", "80", ref emsg));
            Assert.Equal(string.Empty, emsg);
            using (FakeCamera cam = new FakeCamera(url => Tuple.Create(500, "")))
            {
                Assert.False(camInterface.Instance.updateFaceDataServerIp("", "", "127.0.0.1", cam.Port.ToString(), false, "", "10.1.1.1", "80", ref emsg));
                Assert.NotEqual(string.Empty, emsg);
            }
        }

        [Fact]
        public void CameraWithoutFaceThumbnailDataIsS2()
        {
            // Data carrying THUMB lines is not S2; FACEDETECT with IMAGESELECT and no THUMB is S2.
            // Empty data is not S2.
            Assert.False(camInterface.Instance.CameraTypeCheck("FACEDETECT,\"1\"\nTHUMB,\"1\"\nTHUMB_ADDR,\"10.1.1.1\""));
            Assert.True(camInterface.Instance.CameraTypeCheck("FACEDETECT,\"1\"\nIMAGESELECT,\"2m\""));
            Assert.False(camInterface.Instance.CameraTypeCheck(""));
        }
    }
}
